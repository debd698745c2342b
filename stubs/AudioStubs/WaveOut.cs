// Stands for NAudio's WaveOut (the Windows waveOut sound device, which is not available here): a
// device that plays into nothing at real-time pace. A thread reads the provider in 50 ms pieces;
// GetPosition counts the bytes played (a piece counts once its time has passed); PlaybackStopped
// is raised through the SynchronizationContext of the creating thread (directly when there is
// none) when the source ends or on Stop.
using System;
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveOut : IDisposable
    {
        private readonly SynchronizationContext syncContext = SynchronizationContext.Current;
        private readonly object lockObj = new object();
        private IWaveProvider source;
        private Thread thread;
        private PlaybackState state = PlaybackState.Stopped;
        private long position;

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        /// <summary>
        /// Stored but never used by this stub. In NAudio it sets how many buffers WaveOut queues on
        /// the device.
        /// </summary>
        public int NumberOfBuffers { get; set; } = 2;

        public PlaybackState PlaybackState
        {
            get { lock (lockObj) return state; }
        }

        public void Init(IWaveProvider waveProvider)
        {
            source = waveProvider;
        }

        public void Play()
        {
            lock (lockObj)
            {
                if (state == PlaybackState.Playing)
                    return;
                if (state == PlaybackState.Paused)
                {
                    state = PlaybackState.Playing;
                    Monitor.PulseAll(lockObj);
                    return;
                }
            }
            WaitForThread();
            lock (lockObj)
            {
                state = PlaybackState.Playing;
                position = 0;
            }
            thread = new Thread(PlaybackThread) { IsBackground = true, Name = "WaveOut" };
            thread.Start();
        }

        public void Pause()
        {
            lock (lockObj)
            {
                if (state == PlaybackState.Playing)
                {
                    state = PlaybackState.Paused;
                    Monitor.PulseAll(lockObj);
                }
            }
        }

        public void Stop()
        {
            lock (lockObj)
            {
                if (state == PlaybackState.Stopped)
                    return;
                state = PlaybackState.Stopped;
                Monitor.PulseAll(lockObj);
            }
            WaitForThread();
        }

        public long GetPosition()
        {
            return Interlocked.Read(ref position);
        }

        public void Dispose()
        {
            Stop();
        }

        private void WaitForThread()
        {
            var t = thread;
            if (t != null && t != Thread.CurrentThread)
                t.Join();
        }

        private void PlaybackThread()
        {
            Exception error = null;
            try
            {
                var format = source.WaveFormat;
                int chunk = Math.Max(format.BlockAlign, format.AverageBytesPerSecond / 20 / format.BlockAlign * format.BlockAlign);
                var buffer = new byte[chunk];
                var clock = Stopwatch.StartNew();
                long played = 0;
                int read;
                while ((read = source.Read(buffer, 0, chunk)) > 0)
                {
                    played += read;
                    if (!WaitUntil(clock, played * 1000.0 / format.AverageBytesPerSecond))
                        break;
                    Interlocked.Add(ref position, read);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            lock (lockObj)
                state = PlaybackState.Stopped;
            RaisePlaybackStopped(error);
        }

        /// <summary>
        /// Waits until the clock, which stands still while paused, reaches dueMs, the end of the
        /// bytes read so far; false when stopped first.
        /// </summary>
        private bool WaitUntil(Stopwatch clock, double dueMs)
        {
            lock (lockObj)
            {
                while (true)
                {
                    if (state == PlaybackState.Stopped)
                        return false;
                    if (state == PlaybackState.Paused)
                    {
                        clock.Stop();
                        Monitor.Wait(lockObj);
                        clock.Start();
                        continue;
                    }
                    double left = dueMs - clock.Elapsed.TotalMilliseconds;
                    if (left <= 0)
                        return true;
                    Monitor.Wait(lockObj, (int)Math.Ceiling(left));
                }
            }
        }

        private void RaisePlaybackStopped(Exception error)
        {
            var handler = PlaybackStopped;
            if (handler == null)
                return;
            var args = new StoppedEventArgs(error);
            if (syncContext == null)
                handler(this, args);
            else
                syncContext.Post(s => handler(this, args), null);
        }
    }
}
