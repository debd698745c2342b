using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppSettings;
using Xunit;

namespace SnooperMultiChannel.Tests
{
    /// <summary>
    /// The main window on a UI thread of its own, driven through frmMain's own handlers (P1, P5,
    /// P6, P7). A recording xdg-open and stubs/explorer.exe are first on PATH.
    /// </summary>
    public class ProgramTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The recording xdg-open appends each argument line it gets to this file.
        /// </summary>
        static readonly string Opened = Path.Combine(TestEnvironment.DataHome, "opened.txt");

        static ProgramTests()
        {
            string bin = Directory.CreateDirectory(Path.Combine(TestEnvironment.DataHome, "bin")).FullName;
            // Anything the program hands to xdg-open is written to Opened instead of opening an
            // application.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$*\" >> '" + Opened + "'\n");
            // Without the execute bit, the PATH lookup could not run the script.
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up the parent directories until one holds stubs/explorer.exe.
            while (!File.Exists(Path.Combine(stubs, "stubs", "explorer.exe")))
                stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            // bin comes first so the recording xdg-open shadows any real one.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Path.Combine(stubs, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public ProgramTests()
        {
            // These settings are stored when set, so every test starts with no quick setup, no
            // password prompt and no services left installed by earlier tests.
            Settings settings = new Settings();
            settings.ShowQuickSetup = false;
            settings.EnableSecurity = false;
            foreach (ServiceController sc in ServiceController.GetServices())
                ServiceController.Uninstall(sc.ServiceName);
        }

        static T Field<T>(frmMain main, string name) => (T)typeof(frmMain).GetField(name, Private).GetValue(main);

        /// <summary>
        /// Handlers are called with a null sender.
        /// </summary>
        static object Call(frmMain main, string handler, EventArgs e = null) =>
            typeof(frmMain).GetMethod(handler, Private).Invoke(main, new object[] { null, e ?? EventArgs.Empty });

        /// <summary>Opens the window on the UI thread, runs body once it is shown, then closes it.</summary>
        static void RunMain(Func<frmMain, Task> body)
        {
            Exception error = null;
            ManualResetEventSlim closed = new ManualResetEventSlim();
            UiThread.BeginInvoke(() =>
            {
                frmMain main = new frmMain();
                main.FormClosed += (s, e) => closed.Set();
                // The body runs from Shown so the window and its handles exist first. The window
                // is closed even when the body throws, and the error is rethrown on the test
                // thread with its original stack.
                main.Shown += async (s, e) =>
                {
                    try { await body(main); }
                    catch (Exception ex) { error = ex; }
                    main.Close();
                };
                main.Show();
            });
            // On timeout, the message lists the open forms so the window that blocked the close
            // can be seen.
            Assert.True(closed.Wait(60000), "main window closed; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text)));
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        static async Task Until(Func<bool> condition, string what)
        {
            // Awaiting Task.Delay keeps the UI thread pumping between checks; 200 tries of 100 ms
            // give 20 s.
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < 200, "timed out waiting for " + what);
                await Task.Delay(100);
            }
        }

        /// <summary>Runs act on the next open form that matches, on the UI thread, once.</summary>
        static void Answer(Func<Form, bool> match, Action<Form> act)
        {
            // This Timer ticks on the UI thread and keeps ticking inside a modal window's message
            // loop. That is why Answer must be called before the handler that opens the window.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form f;
                try { f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && match(x)); }
                catch (InvalidOperationException) { return; } // another thread's form came or went
                if (f == null)
                    return;
                // Stopping before act makes sure act runs only once, even if it opens a message
                // loop of its own.
                timer.Stop();
                act(f);
            };
            timer.Start();
        }

        static void AnswerMessageBox(DialogResult result) =>
            Answer(f => f.GetType().Name.Contains("MessageBox"), f => f.DialogResult = result);

        [Fact]
        public void P1_StartLogsAndKeepsLayoutAndPanes()
        {
            TestEnvironment.RemoveLicense();
            RunMain(async main =>
            {
                Field<ToolStripMenuItem>(main, "mnuStatusLog").PerformClick();
                Assert.True(Field<SplitContainer>(main, "splitContainer4").Panel2Collapsed);
                // These values are written to the settings on close and must come back in the
                // second run.
                Field<SplitContainer>(main, "splitContainer2").SplitterDistance = 180;
                main.Size = new System.Drawing.Size(620, 460);
                // Gives the resize a turn of the message loop before the window closes.
                await Task.Delay(100);
            });
            Assert.False(new Settings().ShowStatusLog);
            Assert.Equal(620, new Settings().WinSizeWidth);

            RunMain(async main =>
            {
                Assert.False(Field<ToolStripMenuItem>(main, "mnuStatusLog").Checked);
                Assert.True(Field<SplitContainer>(main, "splitContainer4").Panel2Collapsed);
                Assert.Equal(180, Field<SplitContainer>(main, "splitContainer2").SplitterDistance);
                Assert.Equal(620, main.Width);
                Field<ToolStripMenuItem>(main, "mnuStatusLog").PerformClick();
                Assert.False(Field<SplitContainer>(main, "splitContainer4").Panel2Collapsed);
                // Without a licence the start stops at the licence file, which the log pane shows.
                RichTextBox pane = Field<RichTextBox>(main, "richTextBox1");
                await Until(() => pane.Text.Contains("licenses"), "the missing licence in the log pane");
                Assert.Contains("Initiating", pane.Text);
            });
            string log = File.ReadAllText(Tools.GetLogFileName("file"));
            Assert.Contains("*** Snooper Multi Channel Startup ***", log);
            Assert.Contains("Loading settings", log);
            Assert.Contains("FATAL SnooperMultiChannel.frmMain Application.ThreadException", log);
        }

        [Fact]
        public void P5_AboutLogAndLicense()
        {
            TestEnvironment.RemoveLicense();
            File.Delete(Opened);
            string about = null, refusal = null;
            RunMain(async main =>
            {
                Answer(f => f is frmAbout, f => { about = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)); f.Close(); });
                Call(main, "aboutToolStripMenuItem_Click");

                Call(main, "logToolStripMenuItem_Click");
                await Until(() => File.Exists(Opened), "the log file handed to the desktop shell");

                Answer(f => f is SnooperMainNet.LicenseHandling.frmLicense, f =>
                {
                    var license = (SnooperMainNet.LicenseHandling.frmLicense)f;
                    // A made-up key must be refused, and no licence file may be written.
                    license.txtKey.Text = "AAAA-BBBB-CCCC";
                    license.btnActivate.PerformClick();
                    refusal = license.lblResult.Text;
                    f.Close();
                });
                Call(main, "licenseToolStripMenuItem_Click");
            });
            Assert.Contains("SnooperMultiChannel", about);
            Assert.Contains(typeof(frmMain).Assembly.GetName().Version.ToString(), about);
            Assert.Equal(Tools.GetLogFileName("file"), File.ReadAllText(Opened).Trim());
            Assert.Contains("refused", refusal);
            string licenses = Path.Combine(TestEnvironment.ConfigDirectory, "licenses");
            Assert.False(Directory.Exists(licenses) && Directory.GetFiles(licenses).Length > 0, "no licence file written");
        }

        [Fact]
        public void P6_LicenceLimitsTheChannels()
        {
            // A licence for 2 channels against 3 installed services: only channels 1 and 2 may
            // appear.
            TestEnvironment.WriteLicense(2);
            for (int ch = 1; ch <= 3; ch++)
                ServiceController.Install("SnooperPro-" + ch, "Snooper Pro " + ch, "snpr.exe -service -id=" + ch);
            RunMain(async main =>
            {
                TreeNode services = Field<TreeView>(main, "treeView1").Nodes.Find("node_localhost", true)[0];
                await Until(() => Field<System.Collections.Generic.List<VoxChannel>>(main, "VoxChannels").Count == 2, "the licensed channels");
                Assert.Equal(new[] { 1, 2 }, services.Nodes.Cast<TreeNode>().Select(n => (int)n.Tag));
                // The filter holds "*" plus one entry per licensed channel.
                Assert.Equal(new[] { "*", "Channel 1", "Channel 2" }, Field<ComboBox>(main, "cboChannelFilter").Items.Cast<string>());
            });
            Assert.Equal(2, new Settings().LicensedChannels);
        }

        [Fact]
        public void P7_Recordings()
        {
            TestEnvironment.WriteLicense(1);
            // A fresh folder each run keeps files from earlier runs out of the results.
            string dir = Directory.CreateDirectory(Path.Combine(TestEnvironment.DataHome, "rec" + Guid.NewGuid().ToString("N"))).FullName;
            SnooperSettings.IniFile(1).Write("GENERAL", "DEFAULTDIR", dir);
            var info = new AudioTools.WavAudioInfo { Channels = 1, Samplerate = 8000, BitsPerSample = 16 };
            // 16000 samples at 8000 Hz last 2 s, which shows as 00:00:02.
            short[] pcm = Enumerable.Range(0, 16000).Select(i => (short)(8000 * Math.Sin(i * 0.3))).ToArray();
            AudioTools.AudioHelper.SaveToWav(Path.Combine(dir, "a.wav"), info, pcm);
            AudioTools.AudioHelper.ConvertWavFileToMp3(Path.Combine(dir, "a.wav"), Path.Combine(dir, "b.mp3"), 64);
            using (var s = new MemoryStream(pcm.SelectMany(BitConverter.GetBytes).ToArray()))
                AudioTools.AudioHelper.SaveToFlac(Path.Combine(dir, "c.flac"), info, s);
            File.WriteAllText(Path.Combine(dir, "d.txt"), "not audio");
            File.WriteAllText(Path.Combine(dir, "old.wav"), "");
            // Dated 10 days back, old.wav falls outside the yesterday-to-now range, so 4 of the 5
            // files are listed.
            File.SetLastWriteTime(Path.Combine(dir, "old.wav"), DateTime.Now.AddDays(-10));
            File.Delete(Opened);

            RunMain(async main =>
            {
                ListView list = Field<ListView>(main, "lvRecordings");
                ComboBox filter = Field<ComboBox>(main, "cboChannelFilter");
                Field<TabControl>(main, "tabControl1").SelectedTab = Field<TabPage>(main, "tabRecordings");
                Field<DateTimePicker>(main, "dateTimePicker1").Value = DateTime.Now.AddDays(-1);
                Field<DateTimePicker>(main, "dateTimePicker2").Value = DateTime.Now;
                Func<string[]> names = () => list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();

                // "Hall" matches no channel, so the search finds nothing.
                filter.Text = "Hall";
                Call(main, "btnSearchFiles_Click");
                await Task.Delay(1500);
                Assert.Empty(list.Items);
                // A search that fails, here on a folder path too long to read, leaves the list
                // updating and sorted again.
                string deep = Path.Combine(dir, "deep");
                // 22 levels of 201 characters make a path over 4400 characters, beyond Linux's
                // PATH_MAX of 4096.
                Process.Start("sh", "-c 'mkdir \"$0\" && cd \"$0\" && for i in $(seq 22); do mkdir $1 && cd $1; done' " + deep + " " + new string('d', 200)).WaitForExit();
                filter.Text = "Channel 1";
                Call(main, "btnSearchFiles_Click");
                await Task.Delay(1500);
                Assert.NotNull(list.ListViewItemSorter);
                // Without the deep folder, the next search can complete.
                Process.Start("rm", "-rf " + deep).WaitForExit();
                Call(main, "btnSearchFiles_Click");
                await Until(() => list.Items.Count == 4, "four files of today");
                // d.txt starts empty rather than "calculating"; every file gets a duration in turn
                await Until(() => list.Items.Cast<ListViewItem>().All(i => i.SubItems[4].Text.Contains(":")), "durations");
                foreach (ListViewItem item in list.Items)
                    Assert.Equal(item.SubItems[2].Text == "d.txt" ? "00:00:00" : "00:00:02", item.SubItems[4].Text);
                Assert.Equal(System.Drawing.Color.Gray, list.Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == "d.txt").ForeColor);

                for (int column = 0; column < 5; column++)
                {
                    Call(main, "lvRecordings_ColumnClick", new ColumnClickEventArgs(column));
                    ItemComparer sorter = (ItemComparer)list.ListViewItemSorter;
                    Assert.Equal(column, sorter.Column);
                    // Each adjacent pair must be in order under that column's comparer.
                    for (int i = 1; i < list.Items.Count; i++)
                        Assert.True(sorter.Compare(list.Items[i - 1], list.Items[i]) <= 0, "sorted by column " + column);
                }
                // A new column keeps the direction, the same column again turns it round.
                Call(main, "lvRecordings_ColumnClick", new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "a.wav", "b.mp3", "c.flac", "d.txt" }, names());
                Call(main, "lvRecordings_ColumnClick", new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "d.txt", "c.flac", "b.mp3", "a.wav" }, names());

                ListViewItem wav = list.Items.Cast<ListViewItem>().First(i => i.SubItems[2].Text == "a.wav");
                wav.Selected = true;
                // The explorer.exe stub hands the folder to xdg-open, which records it in Opened.
                Call(main, "showInFolderToolStripMenuItem_Click");
                await Until(() => File.Exists(Opened), "explorer.exe handing the folder on");
                Assert.Equal(dir, File.ReadAllText(Opened).Trim());

                Call(main, "editToolStripMenuItem_Click");
                // The viewer runs on its own thread, so OpenForms is copied before it is searched.
                await Until(() => Application.OpenForms.Cast<Form>().ToArray().Any(f => f.Text == "Sound Editor - " + Path.Combine(dir, "a.wav")), "the file in the viewer");
                AudioViewer.AudioiVieverFormThread.Close();
                await Until(() => !AudioViewer.AudioiVieverFormThread.IsVisible, "the viewer closed");

                ListViewItem flac = list.Items.Cast<ListViewItem>().First(i => i.SubItems[2].Text == "c.flac");
                list.SelectedItems.Clear();
                flac.Selected = true;
                // The confirmation box is modal and the delete handler waits on it, so the answer
                // is set up first.
                AnswerMessageBox(DialogResult.Yes);
                Call(main, "deleteToolStripMenuItem_Click");
                Assert.False(File.Exists(Path.Combine(dir, "c.flac")));
                Assert.DoesNotContain("c.flac", names());

                // With the recordings protected, a wrong password locks the tab.
                Settings settings = new Settings();
                settings.Password = "secret";
                settings.ViewRecordings = true;
                settings.EnableSecurity = true;
                // The wrong password is answered first, then the error box it brings.
                Answer(f => f is frmPassword, f => { ((frmPassword)f).edtPassword.Text = "wrong"; f.DialogResult = DialogResult.OK; });
                Answer(f => f.Text == "Password error", f => f.DialogResult = DialogResult.OK);
                // Moving to tab 0 first makes the switch to Recordings a real change, which
                // triggers the password check.
                Field<TabControl>(main, "tabControl1").SelectedIndex = 0;
                Field<TabControl>(main, "tabControl1").SelectedTab = Field<TabPage>(main, "tabRecordings");
                Assert.False(Field<Button>(main, "btnSearch").Enabled);
                Assert.Empty(list.Items);
                settings.EnableSecurity = false;
            });
        }
    }
}
