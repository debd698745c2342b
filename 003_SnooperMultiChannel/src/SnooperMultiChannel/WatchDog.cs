using System;

namespace SnooperMultiChannel
{
    public delegate void BarkEventHandler(object sender);

    /// <summary>
    /// Barks once when the timeout passes without Feed; each Feed starts the timeout again.
    /// </summary>
    public class WatchDog
    {
        private System.Timers.Timer timer;

        public event BarkEventHandler Bark;
        public object Tag { get; set; }

        public WatchDog(TimeSpan timeout)
        {
            timer = new System.Timers.Timer(timeout.TotalMilliseconds);
            timer.AutoReset = false;
            timer.Elapsed += (s, e) => Bark?.Invoke(this);
            timer.Start();
        }

        public void Feed()
        {
            timer.Stop();
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }
    }
}
