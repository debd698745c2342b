using System;
using System.Threading;
using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace SnooperMultiChannel.Tests
{
    /// <summary>
    /// One UI thread for the windows of all tests. Mono's WindowsFormsSynchronizationContext posts
    /// every await continuation to the thread that made the first control of the process, so that
    /// control is made here, as the test assembly loads, on a thread that keeps its message loop.
    /// Windows whose async handlers are awaited must be made and shown on this thread.
    /// </summary>
    static class UiThread
    {
        static Control anchor;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            ManualResetEventSlim ready = new ManualResetEventSlim();
            Thread ui = new Thread(() =>
            {
                anchor = new Control();
                anchor.CreateControl();
                ready.Set();
                Application.Run();
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.Wait();
        }

        public static void Invoke(Action action) => anchor.Invoke(action);

        public static void BeginInvoke(Action action) => anchor.BeginInvoke(action);
    }
}
