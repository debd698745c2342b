// Stand-in for the host's Maintenance library (not available): CustomFormBaseClass<T> keeps one
// form of type T, as AudioiVieverFormInstance uses it: on the thread of a calling host window, or else
// on a UI thread of its own.
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Maintenance
{
    public class CustomFormBaseClass<T> where T : Form, new()
    {
        private readonly object locker = new object();
        private Control uiThread;
        private T form;
        private volatile bool visible;

        /// <summary>
        /// Shows the form (created the first time or again after it was closed), sets its caption,
        /// brings it to front and returns it.
        /// </summary>
        public T Show(string caption)
        {
            T f = Show();
            f.Invoke(new MethodInvoker(() => f.Text = caption));
            return f;
        }

        /// <summary>
        /// As Show(caption), keeping the caption the form has.
        /// </summary>
        public T Show()
        {
            lock (locker)
            {
                // A caller whose thread shows a window (a host form) gets the form on that thread:
                // Mono's X11 driver hangs when two threads run message loops side by side.
                if (uiThread == null && !Application.OpenForms.Cast<Form>().Any(f => !f.InvokeRequired))
                    StartUiThread();
                if (form == null || form.IsDisposed || !visible)
                {
                    var shown = new ManualResetEvent(false);
                    MethodInvoker create = () =>
                    {
                        form = new T();
                        form.Shown += (s, e) => { visible = true; shown.Set(); };
                        form.FormClosed += (s, e) => visible = false;
                        form.Show();
                        visible = true;
                    };
                    if (uiThread == null)
                        create();
                    else
                    {
                        uiThread.Invoke(create);
                        shown.WaitOne();
                    }
                }
                T f = form;
                f.Invoke(new MethodInvoker(() =>
                {
                    if (f.WindowState == FormWindowState.Minimized)
                        f.WindowState = FormWindowState.Normal;
                    f.BringToFront();
                    f.Activate();
                }));
                return f;
            }
        }

        public bool IsVisible()
        {
            return visible;
        }

        /// <summary>
        /// The thread keeps its message loop after a form closes, so the next form runs on it too,
        /// and work posted back to it (awaits, player events) is handled there.
        /// </summary>
        private void StartUiThread()
        {
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                uiThread = new Control();
                uiThread.CreateControl();
                SynchronizationContext.SetSynchronizationContext(new UiThreadContext(uiThread));
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        /// <summary>
        /// Posts to this UI thread (Mono's WindowsFormsSynchronizationContext posts to whichever
        /// thread first created a control).
        /// </summary>
        private class UiThreadContext : SynchronizationContext
        {
            private readonly Control control;

            public UiThreadContext(Control control)
            {
                this.control = control;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                control.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                control.Invoke(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return new UiThreadContext(control);
            }
        }
    }
}
