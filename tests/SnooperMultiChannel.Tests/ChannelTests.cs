using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace SnooperMultiChannel.Tests
{
    /// <summary>
    /// The main window, licensed for two channels, on the tests' UI thread. The channels' recorder
    /// services (stubs/snpr) are installed and started through the window's own handlers.
    /// </summary>
    public class ChannelWindow : IDisposable
    {
        public frmMain Form;
        /// <summary>
        /// Indexed by channel number, so only entries 1 and 2 are used and index 0 stays empty.
        /// </summary>
        public readonly int[] Ports = new int[3];
        public readonly string[] Dirs = new string[3];

        public ChannelWindow()
        {
            TestEnvironment.WriteLicense(2);
            AppSettings.Settings settings = new AppSettings.Settings();
            settings.ShowQuickSetup = false;
            settings.EnableSecurity = false;
            // Removes every service an earlier run left behind, so the install counts in the tests
            // start from zero.
            foreach (ServiceController sc in ServiceController.GetServices())
                ServiceController.Uninstall(sc.ServiceName);
            for (int ch = 1; ch <= 2; ch++)
            {
                // Binding to port 0 lets the system pick a free port. The listener is stopped at
                // once, so the port is only known to be free at this moment, not when the recorder
                // binds it.
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                Ports[ch] = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                // A fresh, uniquely named directory per fixture, so P8 counts only the files it
                // writes itself.
                Dirs[ch] = Directory.CreateDirectory(Path.Combine(TestEnvironment.DataHome, "rec" + Guid.NewGuid().ToString("N"))).FullName;
                IniHandler.IniReader ini = AppSettings.SnooperSettings.IniFile(ch, "snooper.ini");
                ini.Write("WCF", "PORT", Ports[ch]);
                ini.Write("WCF", "ENABLED", true);
                ini.Write("GENERAL", "DEFAULTDIR", Dirs[ch]);
                ini.Write("GENERAL", "START3", 1);
            }
            // The window is created and shown on the UI thread; the test thread blocks until Shown
            // fires and fails after 60 seconds.
            ManualResetEventSlim shown = new ManualResetEventSlim();
            UiThread.Invoke(() =>
            {
                Form = new frmMain();
                Form.Shown += (s, e) => shown.Set();
                Form.Show();
            });
            Assert.True(shown.Wait(60000), "main window shown");
        }

        public void Dispose()
        {
            // The form belongs to the UI thread, so it is closed through Invoke rather than
            // directly.
            Form.Invoke((Action)Form.Close);
            foreach (ServiceController sc in ServiceController.GetServices())
            {
                if (sc.Status != ServiceControllerStatus.Stopped)
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
                }
                ServiceController.Uninstall(sc.ServiceName);
            }
        }
    }

    public class ChannelTests : IClassFixture<ChannelWindow>
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly ChannelWindow w;

        public ChannelTests(ChannelWindow window)
        {
            w = window;
        }

        // ---- reaching into the window ----

        T Ui<T>(Func<T> f) => (T)w.Form.Invoke(f);

        /// <summary>
        /// Reads a private instance field of frmMain on the UI thread. A wrong name makes GetField
        /// return null, which surfaces as a NullReferenceException.
        /// </summary>
        T Field<T>(string name) => Ui(() => (T)typeof(frmMain).GetField(name, Private).GetValue(w.Form));

        /// <summary>Runs a handler of frmMain on its UI thread without waiting for it (it may open a dialog).</summary>
        void Post(string handler, object sender = null)
        {
            MethodInfo m = typeof(frmMain).GetMethod(handler, Private);
            // BeginInvoke returns at once, so a handler that blocks in ShowDialog does not block
            // the test thread. Arm Answer or NextDialog before calling this.
            w.Form.BeginInvoke((Action)(() => m.Invoke(w.Form, new object[] { sender, EventArgs.Empty })));
        }

        static void WaitFor(Func<bool> condition, string what, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // The condition is checked before the deadline, so a condition already true passes
            // even with zero seconds. It is polled every 200 ms.
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for: " + what);
                Thread.Sleep(200);
            }
        }

        /// <summary>The next modal dialog that opens.</summary>
        Task<Form> NextDialog()
        {
            // Polls on a pool thread, because the UI thread is blocked inside the modal dialog.
            return Task.Run(() =>
            {
                Form dialog = null;
                // Any visible modal form other than the main window counts, so only one dialog may
                // be open at a time.
                WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != w.Form && f.Modal && f.Visible)) != null, "a dialog", 30);
                // A short pause so the dialog has its controls in place before they are used.
                Thread.Sleep(300);
                return dialog;
            });
        }

        /// <summary>Runs action on the UI thread of the next dialog that opens.</summary>
        Task OnDialog(Action<Form> action) => NextDialog().ContinueWith(t => t.Result.Invoke((Action)(() => action(t.Result))));

        /// <summary>
        /// Captions are compared with mnemonic '&amp;' removed, so "&amp;Yes" matches "Yes". First
        /// throws if no button has that caption.
        /// </summary>
        Task Answer(string button) => OnDialog(f => Buttons(f).First(b => b.Text.Replace("&", "") == button).PerformClick());

        /// <summary>
        /// Recurses through nested containers, because buttons often sit inside panels.
        /// </summary>
        static IEnumerable<Button> Buttons(Control c) => c.Controls.OfType<Button>().Concat(c.Controls.Cast<Control>().SelectMany(Buttons));

        /// <summary>
        /// A channel's display is the control named by its number. The result is null when the
        /// channel has none, for example while its service is stopped.
        /// </summary>
        ChannelDisplayControl.ChannelDisplay Display(int ch) =>
            Ui(() => Field<FlowLayoutPanel>("flowLayoutPanel1").Controls.Find(ch.ToString(), false).FirstOrDefault() as ChannelDisplayControl.ChannelDisplay);

        /// <summary>
        /// The search is recursive. [0] throws if the localhost node is missing.
        /// </summary>
        List<TreeNode> Nodes() => Ui(() => Field<TreeView>("treeView1").Nodes.Find("node_localhost", true)[0].Nodes.Cast<TreeNode>().ToList());

        /// <summary>
        /// Each channel node's Tag holds the channel number as a boxed int.
        /// </summary>
        void Select(int ch) => Ui(() => Field<TreeView>("treeView1").SelectedNode = Nodes().First(n => (int)n.Tag == ch));

        static ServiceControllerStatus Status(int ch) => new ServiceController("SnooperPro-" + ch).Status;

        bool IsActive(int ch) => Display(ch) != null && Ui(() => Display(ch).pnlActive.BackColor) == System.Drawing.Color.Lime;

        /// <summary>Both channel services installed (Tools: install all services).</summary>
        void Installed()
        {
            // The fixture is shared across tests in any order, so install only when services, tree
            // nodes and VoxChannels do not already all number two.
            if (frmServiceSetup.GetSnooperServices().Count == 2 && Nodes().Count == 2 && Field<List<VoxChannel>>("VoxChannels").Count == 2)
                return;
            // Armed before the handler runs, since the handler blocks on the confirmation dialog.
            Task dialog = Answer("Install");
            Post("mnuInstallAllServices_Click");
            dialog.Wait();
            WaitFor(() => Nodes().Count == 2 && Field<List<VoxChannel>>("VoxChannels").Count == 2, "two channels in the tree");
        }

        /// <summary>Both services running and active (start all services).</summary>
        void Live()
        {
            Installed();
            Post("btnStartAllServices_Click");
            WaitFor(() => IsActive(1) && IsActive(2), "both channels live", 30);
        }

        /// <summary>The next heartbeat channel ch's recorder sends, read by a client of the test's own.</summary>
        List<string> Heartbeat(int ch)
        {
            List<string> beat = null;
            SnooperWcfClient.SnooperChannel client = new SnooperWcfClient.SnooperChannel(w.Ports[ch]);
            // Heartbeat fields as the test listener below sends them: "1\t0\t0\t8000\t-30" gives
            // [0] = "1" (enabled) and [4] = "-30" (trigger level).
            client.SnooperEvent += (s, type, info) => { if (type == "heartbeat") beat = info; };
            client.Client.Subscribe("event_info");
            WaitFor(() => beat != null, "heartbeat", 5);
            client.Client.Close();
            return beat;
        }

        // ---- P8 - P17 ----

        [Fact]
        public void P8_ChannelDisplayShowsFilesAndStatusBarTheTotal()
        {
            Live();
            File.WriteAllBytes(Path.Combine(w.Dirs[1], "a.wav"), new byte[1000]);
            File.WriteAllBytes(Path.Combine(w.Dirs[1], "b.mp3"), new byte[2048]);
            // Releases the window's maintenance wait, so the file scan runs now instead of after
            // its wait.
            Field<AutoResetEvent>("maintWaitGate").Set();
            // Total size is 1000 + 2048 = 3048 bytes across 2 files.
            WaitFor(() => Ui(() => Display(1).lblFileCount.Text) == "Files: " + Tools.BytesToString(3048) + ", 2 files", "file info line");
            WaitFor(() => Ui(() => Field<ToolStripStatusLabel>("lblTotalRecSize").Text).EndsWith("(2)"), "total in the status bar");
            Assert.StartsWith("Last:  " + DateTime.Now.ToString("yyyy-MM-dd"), Ui(() => Display(1).lblLastRecording.Text));
        }

        [Fact]
        public void P9_UninstallAllAndInstallAll()
        {
            Installed();
            Task dialog = Answer("Yes");
            Post("mnuUninstallAllServices_Click");
            dialog.Wait();
            WaitFor(() => frmServiceSetup.GetSnooperServices().Count == 0 && Nodes().Count == 0, "services and nodes removed");

            Installed();
            Assert.Equal(new[] { "SnooperPro-1", "SnooperPro-2" }, frmServiceSetup.GetSnooperServices().Select(s => s.ServiceName));
            Assert.Equal(new[] { 1, 2 }, Nodes().Select(n => (int)n.Tag));
        }

        [Fact]
        public void P10_ChannelListFollowsServiceStatus()
        {
            Installed();
            ServiceController sc = new ServiceController("SnooperPro-2");
            if (sc.Status != ServiceControllerStatus.Stopped)
            {
                sc.Stop();
                sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
            }
            // Tree image 2 marks a stopped service and image 3 a running one; a stopped channel
            // loses its display.
            WaitFor(() => Nodes().First(n => (int)n.Tag == 2).ImageIndex == 2 && Display(2) == null, "stopped: image 2, no display");
            sc.Start();
            WaitFor(() => Nodes().First(n => (int)n.Tag == 2).ImageIndex == 3 && Display(2) != null, "running: image 3 and a display");
        }

        [Fact]
        public void P11_StartAndStopOneAndAllServices()
        {
            Installed();
            Post("btnStopAllservices_Click");
            WaitFor(() => Status(1) == ServiceControllerStatus.Stopped && Status(2) == ServiceControllerStatus.Stopped, "all stopped");
            Select(1);
            Post("btnStart1_Click");
            WaitFor(() => IsActive(1), "channel 1 live");
            Assert.Equal(ServiceControllerStatus.Stopped, Status(2));
            Post("btnStartAllServices_Click");
            WaitFor(() => IsActive(1) && IsActive(2), "both live");

            Select(1);
            Post("btnStop1_Click");
            WaitFor(() => Status(1) == ServiceControllerStatus.Stopped && Display(1) == null, "channel 1 stopped");
            Assert.True(IsActive(2));
            Post("btnStopAllservices_Click");
            WaitFor(() => Status(2) == ServiceControllerStatus.Stopped && Display(2) == null, "all stopped");
        }

        [Fact]
        public void P12_DisableAndEnableReachTheRecorder()
        {
            Live();
            // The display's own button is passed as sender, so the handler knows which channel to
            // toggle.
            Post("btnStartStop_Click", Ui(() => Display(1).btnStartStop));
            WaitFor(() => Heartbeat(1)[0] == "0", "channel 1 disabled in the heartbeat");
            Assert.False(IsActive(1));
            Post("btnStartStop_Click", Ui(() => Display(1).btnStartStop));
            WaitFor(() => IsActive(1) && Heartbeat(1)[0] == "1", "channel 1 enabled");

            Post("btnDisableAllChannels_Click");
            WaitFor(() => Heartbeat(1)[0] == "0" && Heartbeat(2)[0] == "0", "all disabled");
            Assert.False(IsActive(1) || IsActive(2));
            Post("btnEnableAllChannels_Click");
            WaitFor(() => IsActive(1) && IsActive(2), "all enabled");
        }

        [Fact]
        public void P13_LiveDisplayFollowsTheRecorder()
        {
            Live();
            // Notifications are turned on so that balloon text is set and can be checked.
            Ui(() => { typeof(frmMain).GetField("showNotifications", Private).SetValue(w.Form, true); return 0; });
            ChannelDisplayControl.ChannelDisplay d = Display(1);
            Assert.Equal("Mode: Sound activated", Ui(() => d.lblMode.Text));
            // LimitLine is the trigger level plus 96: -30 gives 66.
            Assert.Equal(-30 + 96, Ui(() => d.rmsProgressBar.LimitLine));
            HashSet<int> meter = new HashSet<int>();
            // HashSet.Add is false for a value already seen, so this passes only once a new value
            // arrives and at least two distinct readings exist.
            WaitFor(() => meter.Add(Ui(() => d.rmsProgressBar.Value)) && meter.Count > 1, "RMS meter moves", 15);
            WaitFor(() => Ui(() => d.pnlRecording.BackColor) == System.Drawing.Color.Red, "recording lamp on", 12);
            WaitFor(() => Ui(() => d.pnlRecording.BackColor) == System.Drawing.Color.Maroon, "recording lamp off", 12);
            Assert.StartsWith("Recording stopped", Ui(() => Field<NotifyIcon>("notifyIcon1").BalloonTipText));
        }

        [Fact]
        public void P13_OfflineWatchdogAndLicenceExpiry()
        {
            Live();
            // Channel 2 is pointed at an event service of the test's own, which answers the
            // subscription with one heartbeat and sends no sound data.
            TcpListener own = new TcpListener(IPAddress.Loopback, 0);
            own.Start();
            own.BeginAcceptTcpClient(Accept, null);
            // The accept is re-armed first, so the next connection is also served. Lines are
            // tab-separated and end in "\n"; the listener greets with a session line and answers
            // only the event_info subscription.
            void Accept(IAsyncResult r)
            {
                try
                {
                    TcpClient c = own.EndAcceptTcpClient(r);
                    own.BeginAcceptTcpClient(Accept, null);
                    StreamWriter s = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    s.WriteLine("session\ttest");
                    StreamReader reader = new StreamReader(c.GetStream());
                    for (string line; (line = reader.ReadLine()) != null;)
                        if (line == "subscribe\tevent_info")
                            s.WriteLine("event\theartbeat\t1\t0\t0\t8000\t-30");
                }
                catch (Exception) { }
            }
            try
            {
                // Channel 2 is repointed, and the refresh makes the window reconnect using the new
                // port.
                AppSettings.SnooperSettings.IniFile(2, "snooper.ini").Write("WCF", "PORT", ((IPEndPoint)own.LocalEndpoint).Port);
                Ui(() => { typeof(frmMain).GetField("showNotifications", Private).SetValue(w.Form, true); return 0; });
                Post("btnRefresh_Click");
                WaitFor(() => IsActive(2), "channel 2 active from the test's heartbeat");
                // One heartbeat and no sound data, so the watchdog must drop channel 2 within 25
                // seconds while channel 1 stays live.
                WaitFor(() => !IsActive(2), "channel 2 offline", 25);
                Assert.True(IsActive(1));
                // The expected text includes the trailing space.
                Assert.Equal("Channel 2 offline ", Ui(() => Field<NotifyIcon>("notifyIcon1").BalloonTipText));
            }
            finally
            {
                // Restores the real port, so later tests sharing the fixture reach channel 2's
                // recorder again.
                own.Stop();
                AppSettings.SnooperSettings.IniFile(2, "snooper.ini").Write("WCF", "PORT", w.Ports[2]);
                Post("btnRefresh_Click");
            }

            // With a licence whose ValidTo is past, the recorder reports it when the program
            // subscribes, and the program stops the channel it has just started.
            WaitFor(() => Field<List<VoxChannel>>("VoxChannels").Count == 2 && IsActive(1) && IsActive(2), "both channels back after the refresh");
            Post("btnStopAllservices_Click");
            WaitFor(() => Status(1) == ServiceControllerStatus.Stopped && Status(2) == ServiceControllerStatus.Stopped && Display(1) == null && Display(2) == null, "all stopped");
            // A licence whose ValidTo is already past.
            TestEnvironment.WriteLicense(2, "2000-01-01");
            try
            {
                Select(2);
                Post("btnStart1_Click");
                WaitFor(() => Ui(() => Field<ToolStripStatusLabel>("lblStatus").Text) == "License has expired!", "licence expiry shown");
                WaitFor(() => Status(2) == ServiceControllerStatus.Stopped, "channel 2 service stopped");
            }
            finally
            {
                // Puts back the valid licence the fixture was built with.
                TestEnvironment.WriteLicense(2);
            }
        }

        [Fact]
        public void P14_TriggerLevelIsSentAndComesBack()
        {
            Live();
            Ui(() => Display(1).trackBar.Value = -20);
            Assert.Equal(-20 + 96, Ui(() => Display(1).rmsProgressBar.LimitLine));
            WaitFor(() => Heartbeat(1)[4] == "-20", "heartbeat carries the new level", 5);
            // Only channel 1's level was changed; channel 2 keeps -30.
            Assert.Equal("-30", Heartbeat(2)[4]);
            // Restored for the other tests that share the fixture.
            Ui(() => Display(1).trackBar.Value = -30);
        }

        [Fact]
        public void P15_ListenPlaysTheChannel()
        {
            Live();
            // Armed before the handler, since the listen dialog blocks the UI thread.
            Task<Form> dialog = NextDialog();
            Post("btnListen1_Click", Ui(() => Display(1).btnListen));
            Form f = dialog.Result;
            object player = Field<object>("player");
            Assert.Equal(1, player.GetType().GetProperty("Tag").GetValue(player));
            NAudio.Wave.BufferedWaveProvider buffer = (NAudio.Wave.BufferedWaveProvider)player.GetType().GetField("bufferedWaveProvider", Private).GetValue(player);
            NAudio.Wave.WaveOut waveout = (NAudio.Wave.WaveOut)player.GetType().GetField("waveout", Private).GetValue(player);
            WaitFor(() => buffer.BufferedBytes > 0, "samples reach the player", 5);
            long position = waveout.GetPosition();
            // Buffered bytes alone do not prove playback; the output position must move.
            WaitFor(() => waveout.GetPosition() > position, "playback position advances", 5);
            f.Invoke((Action)f.Close);
            WaitFor(() => Field<object>("player") == null, "player dropped when the dialog closes");
        }

        [Fact]
        public void P16_ConfigureStopsTheServiceAndOpensTheConfiguration()
        {
            Live();
            Select(1);
            Task dialog = Answer("Yes");
            Post("btnConfig1_Click");
            dialog.Wait();
            WaitFor(() => Status(1) == ServiceControllerStatus.Stopped, "service stopped");
            int pid = 0;
            // The configuration run of the recorder, told apart from service processes by the
            // missing "-service" argument.
            WaitFor(() => (pid = ProcessWithArgs("snpr.exe", "-id=1")) > 0, "snpr.exe -id=1 started");
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        }

        static int ProcessWithArgs(params string[] parts)
        {
            // Linux /proc: numeric entries are processes; cmdline and environ are NUL-separated.
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid))
                    continue;
                try
                {
                    string[] args = File.ReadAllText(Path.Combine(dir, "cmdline")).Split('\0');
                    // only a process of this test run: its environment carries the test's XDG_DATA_HOME
                    if (parts.All(p => args.Any(a => a.EndsWith(p))) && !args.Contains("-service") &&
                        File.ReadAllText(Path.Combine(dir, "environ")).Split('\0').Contains("XDG_DATA_HOME=" + TestEnvironment.DataHome))
                        return pid;
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
            return 0;
        }

        [Fact]
        public void P17_PropertiesShowTheChannelService()
        {
            Installed();
            Select(2);
            List<string> shown = null;
            Task dialog = OnDialog(f =>
            {
                // SubItems[1] is the value column of each property row.
                shown = ((ListView)f.Controls.Find("lvProperties", true)[0]).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToList();
                f.Close();
            });
            Post("propertiesToolStripMenuItem_Click");
            dialog.Wait();
            Assert.Contains("SnooperPro-2", shown);
            Assert.Contains(w.Ports[2].ToString(), shown);
        }
    }
}
