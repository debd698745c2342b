/*
 * Main window of a controller for several recording channel services that run on the local
 * machine. When the form is shown, it queries the installed services and adds a tree node for each
 * licensed one. For each service it also creates a VoxChannel with a 15 second watchdog and opens
 * a WCF connection on the thread pool that subscribes to the event and PCM streams. Those
 * connections raise events on worker threads. The handlers marshal with Invoke or BeginInvoke to
 * update one ChannelDisplay per running channel in flowLayoutPanel1, found by channel number. A
 * background maintenance loop totals each channel's recorded files, and the Recordings tab
 * searches the same directories by date, then fills in audio durations. VoxChannels, WatchDogs and
 * player are shared between the UI thread and workers, and only the watchdog list is guarded by
 * locker.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.ServiceProcess;
using System.Xml.Linq;
using System.Diagnostics;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Microsoft.Win32;
using NLog;
using NLog.Windows.Forms;

using System.DirectoryServices;
using SnooperWcfClient;
using System.Xml.XPath;
using System.Security.Principal;
using AppSettings;
using NAudio.Wave;
using System.Dynamic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.DirectoryServices.AccountManagement;

namespace SnooperMultiChannel
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Class-wide NLog logger. frmMain_Load also routes its Info and higher messages into
        /// richTextBox1.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One VoxChannel per discovered service within the licence limit. StartAllVoxChannelsAsync
        /// fills it on a worker thread and CloseAllVoxChannels empties it. Everywhere else a
        /// channel is looked up by ChannelNumber, not by list position.
        /// </summary>
        private List<VoxChannel> VoxChannels = new List<VoxChannel>();
        /// <summary>
        /// Watchdogs whose Tag is the VoxChannel they guard. They are added, searched, stopped and
        /// cleared only under locker.
        /// </summary>
        private List<WatchDog> WatchDogs = new List<WatchDog>();
        /// <summary>
        /// Player for the single channel being listened to, or null when nobody listens. Its Tag
        /// holds the channel number, which the PCM handler compares before passing audio on.
        /// </summary>
        private AudioPlayer.PcmPlayer player;
        /// <summary>
        /// Copied from Settings at load and again after the settings dialog closes. showBalloon
        /// reads it to decide whether to show anything.
        /// </summary>
        private bool showNotifications;
        /// <summary>
        /// Shared by StartAllVoxChannelsAsync, CloseAllVoxChannels and the PCM handler around every
        /// access to WatchDogs.
        /// </summary>
        private object locker = new object();

        // Maintenance thread
        private Thread MaintThread;
        /// <summary>
        /// Channel names and descriptions loaded from channelnames.xml in the configuration
        /// directory. GetChannelDescription(n) gives the DisplayName used in the tree, the
        /// displays, log lines and the recordings filter. It is reloaded by UpdateChannelFilter and
        /// StartAllVoxChannelsAsync.
        /// </summary>
        private ChannelDescription chDescr;
        /// <summary>
        /// Filled in frmMain_Load with one entry per licensed channel, the values 0 to the count
        /// minus one.
        /// </summary>
        private List<int> rmsCounter;
        /// <summary>
        /// Column of the last header click. KeepListViewSorted uses it when it has to create the
        /// sorter before any click has happened.
        /// </summary>
        private int lastSortColumn = 0;
        /// <summary>
        /// Comparer shared by header clicks and the re-sort after a search. It stays null until one
        /// of them creates it.
        /// </summary>
        private ItemComparer listViewSorter;

        /// <summary>
        /// Token source for the recording search and the duration pass that follows it. Each Search
        /// click replaces it and closing the form cancels it.
        /// </summary>
        private CancellationTokenSource cancelSource = new CancellationTokenSource();
        /// <summary>
        /// Wait handle for the maintenance loop between passes. frmMain_Shown sets it once channels
        /// are loaded, so a pass runs at once instead of after the 10 second timeout.
        /// </summary>
        private AutoResetEvent maintWaitGate = new AutoResetEvent(false);
        /// <summary>
        /// Executable in the configured install directory that btnConfig1_Click starts for one
        /// channel.
        /// </summary>
        private const string SnooperExeName = "snpr.exe";

        /// <summary>
        /// Maps the recording-mode number in a heartbeat: 0 sound activated, 1 test, 2 normal and 4
        /// dictation. The value 3 has no name, so the switch in Channel_SnooperEvent leaves the
        /// mode label as it was.
        /// </summary>
        enum RecordingModeEnum { SoundActivated, Test, Normal, Dictation = 4 };

        /// <summary>
        /// Only logs and builds the controls. Settings, logging targets, the maintenance thread and
        /// channel discovery are set up later in Load and Shown.
        /// </summary>
        public frmMain()
        {
            logger.Info("*** Snooper Multi Channel Startup ***");
            InitializeComponent();
        }

        #region Tree view handling

        /// <summary>
        /// Removes every channel node under the services node, so the tree can be rebuilt from the
        /// current service list. The first match of the search is used.
        /// </summary>
        private void TreeViewClearChannels()
        {
            // In InitializeComponent the key node_localhost belongs to the "snooper services"
            // node, not to the "localhost" node. Channel nodes therefore hang under services.
            TreeNode[] nodes = treeView1.Nodes.Find("node_localhost", true);
            if (nodes != null)
                nodes[0].Nodes.Clear();
        }

        /// <summary>
        /// Adds one channel node with the display name as both key and text. Its Tag holds the
        /// channel number as an int, which every tree handler casts back to pick the channel.
        /// </summary>
        private void TreeViewAddChannel(int channel, string name, int imageIndex)
        {
            TreeNode[] nodes = treeView1.Nodes.Find("node_localhost", true);
            if (nodes != null)
            {
                TreeNode newTreeNode = nodes[0].Nodes.Add(name, name, imageIndex);
                // Keeps the same icon when the node is selected, so selection does not hide the
                // status icon.
                newTreeNode.SelectedImageIndex = imageIndex;
                newTreeNode.Tag = channel;
            }
            // Repaints at once, because nodes are added in a loop before the panel is shown.
            treeView1.Update();
        }

        /// <summary>
        /// Finds the first child of the services node whose Tag equals the channel number and takes
        /// it out of the tree.
        /// </summary>
        private void TreeViewRemoveChannel(int channel)
        {
            TreeNode[] nodes = treeView1.Nodes.Find("node_localhost", true);
            if (nodes != null)
            {
                TreeNode delNode = null;
                foreach (TreeNode n in nodes[0].Nodes)
                {
                    // The cast needs an int Tag. Nodes added by TreeViewAddChannel always have
                    // one.
                    if ((int)n.Tag == channel)
                    {
                        delNode = n;
                        break;
                    }
                }
                if (delNode != null)
                    treeView1.Nodes.Remove(delNode);
            }
            treeView1.Update();
        }

        /// <summary>
        /// Sets a channel node's icon and text. Ch_ServiceStatusChanged passes image 3 for Running,
        /// 2 for Stopped and 4 for any other state, and treeView1_MouseUp reads these indices back
        /// to choose the context menu.
        /// </summary>
        private void TreeViewSetChannelStatus(int channel, int imageIndex, string text)
        {
            TreeNode[] nodes = treeView1.Nodes.Find("node_localhost", true);

            foreach (TreeNode n in nodes[0].Nodes)
            {
                // Nodes without a Tag are skipped, so the cast never sees null.
                if (n.Tag != null && ((int)n.Tag == channel))
                {
                    n.ImageIndex = imageIndex;
                    n.SelectedImageIndex = imageIndex;
                    if (n.ImageIndex == 4)
                        n.Text = text;
                    else
                        n.Text = text;
                }
            }
            treeView1.Update();
        }

        /// <summary>
        /// Holds the previous selection while the right-click handler runs. It is set before the
        /// clicked node is selected and cleared after the menus are shown.
        /// </summary>
        private TreeNode m_OldSelectNode;

        /// <summary>
        /// On a right click, selects the node under the pointer and picks a context menu from it.
        /// Channel nodes are recognised by icon 2 or 3, and the services node by its text. A
        /// channel node with icon 4, which is in transition, gets no menu.
        /// </summary>
        void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            // Show menu only if the right mouse button is clicked.
            if (e.Button == MouseButtons.Right)
            {
                // Point where the mouse is clicked.
                System.Drawing.Point p = new System.Drawing.Point(e.X, e.Y);

                // Get the node that the user has clicked.
                TreeNode node = treeView1.GetNodeAt(p);
                if (node != null)
                {
                    // Select the node the user has clicked.
                    // The node appears selected until the menu is displayed on the screen.
                    m_OldSelectNode = treeView1.SelectedNode;
                    // The Start, Stop, Configure and Properties handlers all read
                    // treeView1.SelectedNode.Tag, so the clicked node has to become the selection
                    // before the menu opens.
                    treeView1.SelectedNode = node;

                    // 2 marks a stopped service and 3 a running one, as set by
                    // TreeViewSetChannelStatus.
                    if (node.ImageIndex == 2 || node.ImageIndex == 3)
                    {
                        switch (treeView1.SelectedNode.ImageIndex)
                        {
                            // A stopped service offers only Start service.
                            case 2:
                                mnuStartService.Enabled = true;
                                mnuStopService.Enabled = false;
                                break;
                            // A running service offers only Stop service.
                            case 3:
                                mnuStartService.Enabled = false;
                                mnuStopService.Enabled = true;
                                break;
                            case 4:
                                mnuStartService.Enabled = false;
                                mnuStopService.Enabled = false;
                                break;
                        }
                        // The point is in tree coordinates, so the menu opens where the click was.
                        mnuChannel.Show(treeView1, p);
                    }

                    // Matches the services parent node by its text and offers installing or
                    // uninstalling all channel services.
                    if (node.Text.Contains("snooper services"))
                    {
                        mnuInstallService.Show(treeView1, p);
                    }
                    m_OldSelectNode = null;
                }
            }
        }

        #endregion



        /// <summary>
        /// Runs once before the form is first shown. It hooks the global exception handlers first,
        /// so failures in the rest of setup are logged. It then restores the view toggles and
        /// layout, adds the on-screen log target and starts the maintenance thread. Service
        /// discovery waits for frmMain_Shown.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // Exceptions escaping UI event handlers come here. While such a handler is attached,
            // WinForms calls it instead of showing its own error dialog.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            logger.Info("Loading settings");
            Settings settings = new Settings();
            mnuServiceExplorer.Checked = settings.ShowServiceExplorer;
            // Calls the menu handler directly to apply the restored Checked state. The handler
            // reads only Checked, so null arguments are fine.
            serviceExplorerToolStripMenuItem_Click(null, null);

            mnuStatusLog.Checked = settings.ShowStatusLog;
            debugLogToolStripMenuItem_Click(null, null);
            // The SplitterDistance setter throws when the value is out of range for the current
            // size, for example a stored distance larger than the restored window. One failure
            // resets all four values.
            try
            {
                Width = settings.WinSizeWidth;
                Height = settings.WinSizeHeight;
                splitContainer2.SplitterDistance = settings.SplitterDistance;
                splitContainer4.SplitterDistance = settings.SplitterDistanceDebugLog;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                logger.Warn("Resetting window size");
                // Fallback layout: a 960 by 600 window, a 220 pixel tree pane and a 340 pixel
                // upper area above the log.
                Width = 960;
                Height = 600;
                splitContainer2.SplitterDistance = 220;
                splitContainer4.SplitterDistance = 340;
            }

            // Adds a target that writes Info and higher into richTextBox1, found by control and
            // form name, and keeps the last 10000 lines. Assigning Configuration back makes NLog
            // apply the new rule. Messages logged earlier in this method do not reach the box.
            var configuration = LogManager.Configuration;
            NLog.Windows.Forms.RichTextBoxTarget richTextBoxTarget = new NLog.Windows.Forms.RichTextBoxTarget();
            richTextBoxTarget.ControlName = "richTextBox1";
            richTextBoxTarget.FormName = "frmMain";
            richTextBoxTarget.AutoScroll = settings.AutoScrollDebugWindow;
            richTextBoxTarget.MaxLines = 10000;
            // Each line is a timestamp with the month abbreviated, three spaces and the message.
            richTextBoxTarget.Layout = "${date:format=yyyy-MMM-dd HH\\:mm\\:ss}   ${message}";
            configuration.AddTarget("richTextBox", richTextBoxTarget);
            var rule1 = new NLog.Config.LoggingRule("*", NLog.LogLevel.Info, richTextBoxTarget);
            configuration.LoggingRules.Add(rule1);
            NLog.LogManager.Configuration = configuration;

            logger.Info("Initiating");
            logger.Info(Assembly.GetExecutingAssembly().FullName);

            // A background thread does not keep the process alive after the form closes, which
            // matters because MaintenanceThread never returns. Its first pass starts at once.
            MaintThread = new Thread(() => MaintenanceThread());
            MaintThread.IsBackground = true;
            MaintThread.Start();

            showNotifications = settings.ShowNotifications;

            // The licensed channel count bounds the filter list, the tree, the displays and the
            // maintenance loop.
            int numChannels = SnooperSettings.GetLicenseChannelCountLimit();

            logger.Info("Snooper Channel Controller config directory set to: " + AppSettings.Settings.MultiChannelConfigurationDirectory);

            logger.Info("Snooper Professional install directory set to: " + settings.SnooperProPath);
            logger.Info("Log file: " + Tools.GetLogFileName("file"));
            logger.Info("Licensed to: " + SnooperSettings.GetLicensedToEmailAddress());
            logger.Info("License sign: " + SnooperSettings.GetLicenseSignature());
            logger.Info("Licensed channels: " + numChannels);
            logger.Info("Licensed expire: " + SnooperSettings.GetLicenseExpireDate());
            logger.Info("Local MAC address: " + Tools.GetComputerMacAddress());
            logger.Info("Local IP address: " + Tools.GetLocalIPAddress());
            logger.Info("Current directory: " + Environment.CurrentDirectory);
            logger.Info(Environment.OSVersion.VersionString);
            logger.Info("Is64bit: " + Environment.Is64BitOperatingSystem.ToString());
            logger.Info("CPU cores: " + Environment.ProcessorCount);
            // Fills the channel filter on the Recordings tab from the names file.
            UpdateChannelFilter();

            // Load rms gauges
            rmsCounter = new List<int>();
            for (int i = 0; i < numChannels; i++)
                rmsCounter.Add(i);

            // Removes the four channel nodes that InitializeComponent built, so only discovered
            // services are listed.
            TreeViewClearChannels();
        }

        /// <summary>
        /// Rebuilds the channel filter as "*" followed by each licensed channel's display name. It
        /// also replaces chDescr, so names edited in the names dialog take effect here.
        /// </summary>
        private void UpdateChannelFilter()
        {
            cboChannelFilter.Items.Clear();
            cboChannelFilter.Items.Add("*");

            chDescr = new ChannelDescription(Path.Combine(AppSettings.Settings.MultiChannelConfigurationDirectory, "channelnames.xml"));
            int channelCount = SnooperSettings.GetLicenseChannelCountLimit();
            // Channels are numbered from 1. With a licence for 4 channels the list becomes "*" and
            // the names of channels 1 to 4.
            for (int i = 1; i < channelCount + 1; i++)
            {
                cboChannelFilter.Items.Add(chDescr.GetChannelDescription(i).DisplayName);
            }
            cboChannelFilter.Text = "*";
        }

        /// <summary>
        /// Only logs. Handling this event does not stop the process from terminating.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            logger.Fatal("CurrentDomain.UnhandledException: " + e.ExceptionObject.ToString());
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            logger.Fatal(e.Exception, "Application.ThreadException: " + e.Exception.Message);
        }

        /// <summary>
        /// Also called with null arguments after setup, install and licence dialogs. It tears down
        /// every channel connection and rebuilds the list from the current services. The cursor is
        /// restored even if rebuilding throws.
        /// </summary>
        private async void btnRefresh_Click(object sender, EventArgs e)
        {
            logger.Debug("Refresh button clicked");
            this.Cursor = Cursors.AppStarting;
            try
            {
                // Stops and clears the watchdogs and connections first, so no watchdog or handler
                // from the old set fires into the new one.
                CloseAllVoxChannels();
                await StartAllVoxChannelsAsync();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Rebuilds the channel set. The service query starts on the pool straight away so it
        /// overlaps with the UI work. Tree nodes are added on the UI thread, and the VoxChannels,
        /// watchdogs and connections are created on a worker. Display controls are not created
        /// here; Ch_ServiceStatusChanged adds them when a service reports Running.
        /// </summary>
        private async Task StartAllVoxChannelsAsync()
        {
            // start service query
            var serviceQueryTask = Task.Run(() => frmServiceSetup.GetSnooperServices());
            int maxChannels = SnooperSettings.GetLicenseChannelCountLimit();

            SetStatus("License has expired!", Color.Tomato);

            SetStatus("Ready", SystemColors.Control);

            // Shows the current Windows account and local IP address in the status strip.
            lblUser.Text = WindowsIdentity.GetCurrent().Name;
            lblIpAddress.Text = Tools.GetLocalIPAddress();

            // Layout and drawing stay suspended while the panel is emptied. The finally block
            // resumes both and makes the panel visible even if discovery fails.
            flowLayoutPanel1.SuspendLayout();
            Tools.SuspendDrawing(flowLayoutPanel1);
            try
            {
                // Removes all channel displays. CloseAllVoxChannels leaves them in place, so a
                // refresh relies on this to clear them.
                flowLayoutPanel1.Controls.Clear();

                logger.Debug("Maximum channels: " + (maxChannels));
                chDescr = new ChannelDescription(Path.Combine(AppSettings.Settings.MultiChannelConfigurationDirectory, "channelnames.xml"));

                // Adds nodes for the first min(licence, services) entries in list order, all with
                // the stopped icon 2. For example, 6 services and a 4 channel licence give nodes
                // for the first 4 services returned. Real status comes later from the status
                // events.
                List<ServiceController> services = await serviceQueryTask;
                for (int i = 0; i <= Math.Min(maxChannels, services.Count) - 1; i++)
                {
                    int chNo = VoxChannel.GetChannelFromService(services[i]);
                    TreeViewAddChannel(chNo, chDescr.GetChannelDescription(chNo).DisplayName, 2);
                }

                // The return exits the whole lambda. Once a service's channel number is above the
                // licence limit, the services after it in the list are skipped as well.
                await Task.Run(() =>
                {
                    foreach (ServiceController svc in services)
                    {
                        try
                        {
                            if (VoxChannel.GetChannelFromService(svc) > maxChannels)
                                return;

                            // The VoxChannel's status event is what later creates the display
                            // control and reconnects WCF when the service runs.
                            VoxChannel ch = new VoxChannel(svc);
                            ch.ServiceStatusChanged += Ch_ServiceStatusChanged;

                            VoxChannels.Add(ch);

                            // Without a PCM event for 15 seconds the watchdog calls Dog_Bark. Each
                            // event from Channel_SnooperPcmDataEvent feeds it again.
                            WatchDog dog = new WatchDog(new TimeSpan(0, 0, 15));
                            dog.Tag = ch;
                            dog.Bark += Dog_Bark;
                            // Under the lock the PCM handler searches the list with.
                            lock (locker)
                                WatchDogs.Add(dog);

                            // The connection is queued on the thread pool, so this loop does not
                            // wait for a service to answer.
                            StartWcfChannelThread(ch);
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged and the loop goes on with the next service.
                            logger.Error(ex, "StartAllVoxChannels: " + ex.ToString());
                        }
                    }
                });
                // Runs on the UI thread, because the await resumes on the captured WinForms
                // context.
                treeView1.ExpandAll();
            }
            finally
            {
                Tools.ResumeDrawing(flowLayoutPanel1);
                flowLayoutPanel1.ResumeLayout();
                flowLayoutPanel1.Visible = true;
            }
        }

        /// <summary>
        /// Builds the display for a channel once. The channel number goes into the Tag of the group
        /// box, both buttons, the trackbar and the control itself. The Name is set to the number as
        /// text, which RemoveChannelControl searches for. The new control is then moved so the
        /// panel stays ordered by channel number.
        /// </summary>
        private void AddChannelControl(int channelNo)
        {
            // Check if channel is added
            if (GetControlFromChannel(channelNo) != null)
                return;

            ChannelItem ch = chDescr.GetChannelDescription(channelNo);
            // One tooltip per display. It shows the channel number and the description from the
            // names file.
            ToolTip toolTip = new ToolTip();
            toolTip.ToolTipTitle = ch.DisplayName;
            toolTip.ToolTipIcon = ToolTipIcon.Info;

            ChannelDisplayControl.ChannelDisplay chDisplay = new ChannelDisplayControl.ChannelDisplay();

            chDisplay.grpBox.Text = chDescr.GetChannelDescription(channelNo).DisplayName;
            chDisplay.grpBox.Tag = channelNo;
            chDisplay.btnListen.Click += btnListen1_Click;
            chDisplay.btnStartStop.Click += btnStartStop_Click;
            chDisplay.btnListen.Tag = channelNo;
            chDisplay.btnStartStop.Tag = channelNo;
            chDisplay.grpBox.Text = ch.DisplayName;

            chDisplay.trackBar.Tag = channelNo;
            // Moving the trackbar sends a new trigger level to the service. SetTriggLine detaches
            // this handler while it sets the bar itself.
            chDisplay.trackBar.ValueChanged += TrackBar_ValueChanged;
            toolTip.SetToolTip(chDisplay.grpBox, "Channel " + channelNo.ToString() + Environment.NewLine +
                ch.Description);

            // RemoveChannelControl finds the display by this name, for example "3" for channel 3.
            chDisplay.Name = channelNo.ToString();
            chDisplay.Tag = channelNo;
            // The tooltip goes with its display when RemoveChannelControl disposes it.
            chDisplay.Disposed += (s, e) => toolTip.Dispose();

            // Appended at the end, then moved into its place by the loop below.
            flowLayoutPanel1.Controls.Add(chDisplay);

            // Sort controls by tag number

            for (int i = (flowLayoutPanel1.Controls.Count - 1); i >= 0; i--)
            {
                // Walks from the last index down to 0 and moves the new control to every index
                // whose control has a larger Tag, so the last move lands at the lowest such index.
                // Panel 1,3,5 plus a new 4 gives 1,3,5,4, then i=2 moves it to give 1,3,4,5. Panel
                // 3,5 plus a new 1 gives 3,1,5 and then 1,3,5. Every control in the panel must
                // carry an int Tag.
                if (channelNo < (int)flowLayoutPanel1.Controls[i].Tag)
                {
                    flowLayoutPanel1.Controls.SetChildIndex(chDisplay, i);
                }
            }
            chDisplay.Invalidate();
        }

        /// <summary>
        /// Sends the trackbar's value, a trigger level in dB, to the channel as "setlevel N" over
        /// the named pipe. It then moves the limit line on the level bar to the same value.
        /// </summary>
        private void TrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Tag was set to the channel number in AddChannelControl.
            int channel = (int)(sender as TrackBar).Tag;
            int val = (sender as TrackBar).Value;
            SnooperPipe.SendMessageToPipe(string.Format("setlevel {0}", val), channel);
            SetTriggLine(channel, val);
        }

        /// <summary>
        /// Removes and disposes the display whose Name is the channel number. Only direct children
        /// are searched, and nothing happens unless exactly one matches. Disposing the display also
        /// disposes its tooltip through the Disposed handler set in AddChannelControl.
        /// </summary>
        private void RemoveChannelControl(int channelNo)
        {
            var found = flowLayoutPanel1.Controls.Find(channelNo.ToString(), false);
            if (found.Count() == 1)
            {
                flowLayoutPanel1.Controls.Remove(found[0]);
                found[0].Dispose();
                // Repaints the form and all children, so the panel closes the gap left by the
                // display.
                Invalidate(true);
            }
        }

        /// <summary>
        /// Reacts to a VoxChannel status change. The thread it runs on is set by VoxChannel, so the
        /// UI part is posted with BeginInvoke. A Running service gets a fresh WCF connection and a
        /// display. A Stopped service loses its display. Other states show the state name in the
        /// tree.
        /// </summary>
        private void Ch_ServiceStatusChanged(object sender)
        {
            VoxChannel ch = sender as VoxChannel;
            Thread.Sleep(100);

            // Settings are read on every event, so changing the error option applies without a
            // restart.
            Settings settings = new Settings();
            if (settings.GenerateErrorWhenServiceIsStopped && (ch.Service.Status == ServiceControllerStatus.Stopped))
                logger.Error(string.Format("Service {0} has stopped", ch.Service.DisplayName));

            // Each time a service reports Running, a new connection is opened and any previous one
            // is closed first.
            if (ch.Service.Status == ServiceControllerStatus.Running)
            {
                StartChannelThread(ch.ChannelNumber);
            }

            // The status is read again inside the posted delegate, so the UI follows the value
            // current when the delegate runs.
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                if (ch.Service.Status == ServiceControllerStatus.Running)
                {
                    logger.Info("Service " + chDescr.GetChannelDescription(ch.ChannelNumber).DisplayName + " status: " + ch.Service.Status.ToString());
                    logger.Info("Service " + chDescr.GetChannelDescription(ch.ChannelNumber).DisplayName + " listening on port " + ch.WcfPort);
                    TreeViewSetChannelStatus(ch.ChannelNumber, 3, chDescr.GetChannelDescription(ch.ChannelNumber).DisplayName);
                    // The wait cursor stays on the display until the first heartbeat, when
                    // Channel_SnooperEvent sets the default cursor again.
                    AddChannelControl(ch.ChannelNumber);

                    // wait for heartbeat event
                    SetWaitCursor(ch.ChannelNumber, Cursors.WaitCursor);
                }
                else if (ch.Service.Status == ServiceControllerStatus.Stopped)
                {
                    logger.Info("Service " + chDescr.GetChannelDescription(ch.ChannelNumber).DisplayName + " status: " + ch.Service.Status.ToString());
                    // Icon 2 is the stopped state, which the right-click menu turns into a Start
                    // option.
                    TreeViewSetChannelStatus(ch.ChannelNumber, 2, chDescr.GetChannelDescription(ch.ChannelNumber).DisplayName);
                    SetChannelVisualOff(ch.ChannelNumber);
                    RemoveChannelControl(ch.ChannelNumber);
                }
                else
                {
                    logger.Info("Service " + chDescr.GetChannelDescription(ch.ChannelNumber).DisplayName + " status: " + ch.Service.Status.ToString());
                    // For StartPending or StopPending the node shows icon 4 and text such as
                    // "StartPending". The next Running or Stopped event puts the display name
                    // back.
                    TreeViewSetChannelStatus(ch.ChannelNumber, 4, ch.Service.Status.ToString());
                }
            });
        }

        /// <summary>
        /// Opens a channel's WCF connection on the thread pool. It attaches the event, PCM, error
        /// and channel-state handlers and subscribes to event_info and pcm_data. CloseWcfChannel
        /// detaches exactly these handlers. If CreateChannel leaves Channel null nothing is
        /// attached, and any failure is logged with the port.
        /// </summary>
        private void StartWcfChannelThread(VoxChannel ch)
        {
            ThreadPool.QueueUserWorkItem((state) =>
            {
                try
                {
                    ch.CreateChannel();
                    Thread.Sleep(10);
                    if (ch.Channel != null)
                    {
                        ch.Channel.SnooperEvent += Channel_SnooperEvent;
                        ch.Channel.SnooperPcmDataEvent += Channel_SnooperPcmDataEvent;
                        ch.Channel.Error += Channel_Error;
                        ch.Channel.Client.InnerChannel.Faulted += InnerChannel_Faulted;
                        ch.Channel.Client.InnerChannel.Closed += InnerChannel_Closed;

                        ch.Channel.Client.Subscribe("event_info");
                        // Audio streaming starts switched off. StartPlayer sends "pcm on" while
                        // someone listens and "pcm off" afterwards.
                        ch.Channel.Client.Command("pcm off");
                        ch.Channel.Client.Subscribe("pcm_data");

                        logger.Debug("Channel port: " + ch.WcfPort);
                        logger.Debug(string.Format("Channel status: {0}", ch.Channel.Client.InnerChannel.State));
                        logger.Debug(string.Format("Channel id: {0}", ch.Channel.Client.InnerChannel.SessionId));
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Problem starting WCF connection to port: " + ch.WcfPort + ", " + ex.Message);
                }
            });
        }

        private void InnerChannel_Closed(object sender, EventArgs e)
        {
            logger.Error("WCF channel closed event");
        }

        /// <summary>
        /// Ends a channel's connection. It unsubscribes everything and detaches the handlers
        /// attached in StartWcfChannelThread, so a later reconnect does not deliver each event
        /// twice, then closes the client. Errors are only traced. Channel is set to null in every
        /// case, so callers such as StartPlayer see that no connection is open.
        /// </summary>
        private void CloseWcfChannel(VoxChannel ch)
        {
            if (ch.Channel != null)
            {
                logger.Debug("Closing Wcf channel " + ch.ChannelNumber);
                try
                {
                    // Unsubscribes on the service side before the local handlers are removed.
                    ch.Channel.Client.UnSubscribe("all");
                    Thread.Sleep(10);
                    ch.Channel.SnooperEvent -= Channel_SnooperEvent;
                    ch.Channel.SnooperPcmDataEvent -= Channel_SnooperPcmDataEvent;
                    ch.Channel.Error -= Channel_Error;
                    ch.Channel.Client.InnerChannel.Faulted -= InnerChannel_Faulted;
                    ch.Channel.Client.InnerChannel.Closed -= InnerChannel_Closed;
                    ch.Channel.Client.Close();
                    logger.Debug("WCF port " + (ch.WcfPort) + " closed");
                }
                catch (Exception ex)
                {
                    logger.Trace(ex, "CloseWcfChannel: " + ex.Message);
                }
                ch.Channel = null;
            }
        }

        private void InnerChannel_Faulted(object sender, EventArgs e)
        {
            logger.Error("WCF channel faulted event");
        }

        /// <summary>
        /// Runs when a channel's watchdog has had no PCM event for 15 seconds. It resets the
        /// channel's display, shows an offline balloon and, if configured, logs an error. The UI
        /// part is posted because the watchdog raises the event on its own thread.
        /// </summary>
        private void Dog_Bark(object sender)
        {
            WatchDog dog = (WatchDog)sender;
            VoxChannel ch = (VoxChannel)dog.Tag;
            logger.Debug("Dog barked channel " + ch.ChannelNumber);

            // Read before posting, so the delegate uses the settings current when the dog barked.
            Settings settings = new Settings();
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                SetChannelVisualOff(ch.ChannelNumber);

                showBalloon("Snooper Multi channel", string.Format("Channel {0} offline ", ch.ChannelNumber));

                if (settings.GenerateErrorWhenChannelReceivesNoPcmData)
                    logger.Error(string.Format("Channel {0} receives no data", ch.ChannelNumber));
            });
        }

        /// <summary>
        /// Tears down every channel. Watchdogs are stopped and cleared under the lock first, so
        /// none barks for a channel being removed and the PCM handler finds an empty list. Each
        /// channel's connection is then closed, its display reset and the channel disposed. Display
        /// controls stay in the panel until StartAllVoxChannelsAsync clears it.
        /// </summary>
        private void CloseAllVoxChannels()
        {
            lock (locker)
            {
                for (int i = 0; i < WatchDogs.Count; i++)
                {
                    WatchDogs[i].Stop();
                }
                WatchDogs.Clear();
            }

            // A failure in one channel is logged and does not stop the others from being closed.
            foreach (VoxChannel ch in VoxChannels)
            {
                try
                {
                    CloseWcfChannel(ch);
                    SetChannelVisualOff(ch.ChannelNumber);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "CloseAllChannels: " + ex.Message);
                }
                // Runs even when closing or the display reset threw, so every channel is disposed.
                ch.Channel = null;
                ch.Dispose();
            }
            VoxChannels.Clear();
            TreeViewClearChannels();
            flowLayoutPanel1.Refresh();
        }

        private void Channel_Error(object sender, string message)
        {
            logger.Error(message);
        }

        /// <summary>
        /// Called on a WCF thread for each PCM message. It feeds the channel's watchdog, posts the
        /// level reading to the display, and passes samples to the player only when that player was
        /// opened for this channel.
        /// </summary>
        private void Channel_SnooperPcmDataEvent(object sender, short[] data, int rms)
        {
            // The SnooperChannel's Tag holds its channel number.
            int channelNo = Convert.ToInt32((sender as SnooperWcfClient.SnooperChannel).Tag);

            lock (locker)
            {
                // CloseAllVoxChannels also stops and clears the watchdog list, hence the shared
                // lock. Each PCM event resets that channel's 15 second timeout.
                WatchDog dog = WatchDogs.Find(s => ((VoxChannel)s.Tag).ChannelNumber == channelNo);
                if (dog != null)
                    dog.Feed();
            }

            // BeginInvoke does not wait for the UI thread, so the handler returns to WCF straight
            // away.
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                SetRmsValue(channelNo, rms);
            });

            // Audio goes only to the player opened for this channel. The data array may be null
            // when no samples are sent. The task keeps the player it was started for, since
            // StopPlayer may clear the field meanwhile.
            var player = this.player;
            if (player != null && player.Tag == channelNo && data != null)
            {
                Task.Run(() =>
                {
                    // Convert to byte array
                    byte[] arr = new byte[data.Length * 2];
                    // BlockCopy counts bytes, so 160 samples become 320 bytes, two per sample in
                    // the machine's byte order.
                    Buffer.BlockCopy(data, 0, arr, 0, arr.Length);
                    player.AddSamples(arr);
                });
            }
        }

        /// <summary>
        /// Handles text events from a channel's service on a WCF thread. The branches test with
        /// Contains and are not exclusive, so one event can run several of them. Each UI change
        /// goes through Invoke, which makes the WCF thread wait until the UI has applied it.
        /// </summary>
        private void Channel_SnooperEvent(object sender, string eventType, List<string> eventInfo)
        {
            int channelNo = Convert.ToInt32((sender as SnooperWcfClient.SnooperChannel).Tag);
            logger.Trace("Event received channel  " + channelNo + " -> " + eventType + " " + string.Join(",", eventInfo));

            // Heartbeat fields are: active flag, recording mode, sound channel value, sample rate
            // and trigger level in dB. For example "1,2,0,44100,-30" means active, Normal mode and
            // a one-channel player in StartPlayer, and puts the limit line at -30 dB, which is 66
            // on the bar.
            if (eventType.Contains("heartbeat"))
            {
                bool active = (eventInfo[0] == "1");
                int recmode = Convert.ToInt32(eventInfo[1]);
                int channels = Convert.ToInt32(eventInfo[2]);
                int sampleRate = Convert.ToInt32(eventInfo[3]);
                int triggLevel = Convert.ToInt32(eventInfo[4]);

                // The sample rate and channel value are kept for StartPlayer, which builds the
                // player from them.
                VoxChannel ch = VoxChannels.Find(s => s.ChannelNumber == channelNo);
                if (ch != null)
                {
                    ch.SampleRate = sampleRate;
                    ch.SoundChannels = channels;
                }
                this.Invoke((MethodInvoker)delegate ()
                {
                    SetWaitCursor(channelNo, Cursors.Default);
                    
                    // Mode 0 shows "Mode: Sound activated" and mode 2 shows "Mode: Normal", using
                    // the enum name.
                    switch ((RecordingModeEnum)recmode)
                    {
                        case RecordingModeEnum.SoundActivated:
                            SetRecordingMode(channelNo, "Mode: Sound activated");
                            break;
                        case RecordingModeEnum.Test:
                        case RecordingModeEnum.Normal:
                        case RecordingModeEnum.Dictation:
                            SetRecordingMode(channelNo, "Mode: " + ((RecordingModeEnum)recmode).ToString());
                            break;
                    }
                    // The trigger line is moved only while the channel is active.
                    if (active)
                        SetTriggLine(channelNo, triggLevel);

                    SetActive(channelNo, active);
                });
            }

            // A licence check whose first field is anything but "1" stops that channel's service.
            if (eventType.Contains("license_check"))
            {
                if (eventInfo[0] != "1")
                {
                    this.Invoke((MethodInvoker)delegate ()
                    {
                        LicenseHasExpireAsync(channelNo);
                    });
                }
            }

            // Both recstart and ping mark the channel active and light the recording lamp. Only
            // recstart also logs and shows a balloon.
            if (eventType.Contains("recstart") || eventType.Contains("ping"))
            {
                if (eventType.Contains("recstart"))
                {
                    logger.Info("Start recording: " + chDescr.GetChannelDescription(channelNo).DisplayName);
                    this.Invoke((MethodInvoker)delegate ()
                    {
                        showBalloon("Snooper Multi channel", "Recording started channel " + channelNo);
                    });
                }

                this.Invoke((MethodInvoker)delegate ()
                {
                    SetActive(channelNo, true);
                    SetRecStatus(channelNo, true);                    
                });
            }

            if (eventType.Contains("recstop"))
            {
                logger.Info("Stop recording: " + chDescr.GetChannelDescription(channelNo).DisplayName);
                this.Invoke((MethodInvoker)delegate ()
                {
                    SetRecStatus(channelNo, false);
                    showBalloon("Snooper Multi channel", "Recording stopped: " + chDescr.GetChannelDescription(channelNo).DisplayName);
                });
            }

            // "disable" also contains "enable". A disable event therefore runs this branch and
            // then the next one, and ends with the channel inactive, so this branch must stay
            // before the disable branch.
            if (eventType.Contains("enable"))
            {
                this.Invoke((MethodInvoker)delegate ()
                {
                    SetActive(channelNo, true);
                });
                logger.Debug("Event: Channel activated: " + chDescr.GetChannelDescription(channelNo).DisplayName);
            }

            if (eventType.Contains("disable"))
            {
                this.Invoke((MethodInvoker)delegate ()
                {
                    SetActive(channelNo, false);
                });
                logger.Debug("Event: Channel disabled: " + chDescr.GetChannelDescription(channelNo).DisplayName);
            }
        }

        /// <summary>
        /// Entered through Invoke on the UI thread. Invoke returns at the first await while the
        /// service stops in the background. The status bar turns red and the channel's display is
        /// reset afterwards.
        /// </summary>
        private async void LicenseHasExpireAsync(int channel)
        {
            SetStatus("License has expired!", Color.Tomato);
            logger.Error("License has expired channel " + channel);
            await StopServiceAsync(channel);
            SetChannelVisualOff(channel);
        }

        /// <summary>
        /// Touches status strip controls, so it must run on the UI thread.
        /// </summary>
        private void SetStatus(string text, Color backcolor)
        {
            lblStatus.Text = text;
            lblStatus.BackColor = backcolor;
            lblStatus.Invalidate();
        }

        /// <summary>
        /// Records the active state on the VoxChannel and logs only actual changes. If a display
        /// exists it also shows the state: Lime means active and Green inactive. SetRmsValue treats
        /// Green as inactive, and btnStartStop_Click reads the button's image index 1 as active.
        /// </summary>
        private void SetActive(int channelNo, bool enable)
        {
            VoxChannel vch = VoxChannels.Find(s => s.ChannelNumber == channelNo);
            if (vch != null)
            {
                // Log lines are written only on a change, so repeated heartbeats with the same
                // state stay silent.
                if (vch.Active != enable)
                {
                    if (enable)
                        logger.Info("Channel activated: " + chDescr.GetChannelDescription(channelNo).DisplayName);
                    else
                        logger.Warn("Channel deactivated: " + chDescr.GetChannelDescription(channelNo).DisplayName);
                }
                vch.Active = enable;
            }

            ChannelDisplayControl.ChannelDisplay ch = GetControlFromChannel(channelNo);
            if (ch == null)
                return;

            if (enable)
            {
                ch.pnlActive.BackColor = System.Drawing.Color.Lime;
                ch.btnListen.Enabled = true;
                ch.trackBar.Enabled = true;
                ch.btnStartStop.ImageIndex = 1;
            }
            else
            {
                ch.pnlActive.BackColor = System.Drawing.Color.Green;
                ch.btnListen.Enabled = false;
                ch.trackBar.Enabled = false;
                ch.btnStartStop.ImageIndex = 0;
            }
        }

        /// <summary>
        /// Linear search of the panel by the number in grpBox.Tag. It returns null for a channel
        /// without a display, which is every channel whose service is not running. Every child of
        /// the panel must be a ChannelDisplay, or the cast throws.
        /// </summary>
        private ChannelDisplayControl.ChannelDisplay GetControlFromChannel(int i)
        {
            foreach (var c in flowLayoutPanel1.Controls)
            {
                ChannelDisplayControl.ChannelDisplay ch = (ChannelDisplayControl.ChannelDisplay)c;
                if (i == (int)ch.grpBox.Tag)
                    return ch;
            }
            return null;
        }

        /// <summary>
        /// Red for recording and Maroon for idle.
        /// </summary>
        private void SetRecStatus(int channelNo, bool enable)
        {
            ChannelDisplayControl.ChannelDisplay ch = GetControlFromChannel(channelNo);
            if (ch != null)
            {
                if (enable)
                    ch.pnlRecording.BackColor = Color.Red;
                else
                    ch.pnlRecording.BackColor = Color.Maroon;
            }
        }

        /// <summary>
        /// Shows the totals for one channel, such as "Files: &lt;size&gt;, 12 files", and the
        /// newest file time. It is called from the maintenance pass, so a channel without a display
        /// logs a warning each pass.
        /// </summary>
        private void SetInfoDisplay(int channelNo, int filecount, string filesize, string lastFileDate)
        {
            ChannelDisplayControl.ChannelDisplay ch = GetControlFromChannel(channelNo);
            if (ch != null)
            {
                ch.lblFileCount.Text = string.Format("Files: {0}, {1} files", filesize, filecount);
                ch.lblLastRecording.Text = string.Format("Last:  {0}", lastFileDate);
            }
            else
                logger.Warn("Channel out of index");
        }

        private void SetRecordingMode(int channelNo, string text)
        {
            ChannelDisplayControl.ChannelDisplay ch = GetControlFromChannel(channelNo);
            if (ch == null)
                return;

            ch.lblMode.Text = text;
        }

        /// <summary>
        /// Level readings are in dB from -96 to 0 and are shifted by 96 onto the bar's 0 to 96
        /// scale, so -40 shows as 56 on the bar and "-40 dB" on the label. Nothing changes while
        /// the display is inactive (Green) or when the shifted value equals the bar's current
        /// value.
        /// </summary>
        private void SetRmsValue(int channelNo, int rms)
        {
            ChannelDisplayControl.ChannelDisplay ch = GetControlFromChannel(channelNo);
            if (ch != null)
            {
                if (ch.pnlActive.BackColor == Color.Green)
                    return;

                rms = rms + 96;

                if (rms != ch.rmsProgressBar.Value)
                {
                    ch.lblRMS.Text = string.Format("{0} dB", rms - 96);

                    // A result of 0, that is -96 dB, is written to the bar as 1, while the label
                    // still shows -96 dB.
                    if (rms == 0)
                        rms = 1;
                    ch.rmsProgressBar.Value = rms;
                }
            }
        }

        private void SetWaitCursor(int channelNo, Cursor c)
        {
            ChannelDisplayControl.ChannelDisplay ch = GetControlFromChannel(channelNo);
            if (ch != null)
            {
                ch.grpBox.Cursor = c;
            }
        }

        /// <summary>
        /// Uses the same +96 shift for the limit line and puts the unshifted dB value on the
        /// trackbar. -30 gives a limit of 66 and a trackbar at -30. -96 gives a limit of 1 and,
        /// after the bump below, a trackbar at -95.
        /// </summary>
        private void SetTriggLine(int channelNo, int rms, bool enable = true)
        {
            rms = rms + 96;
            ChannelDisplayControl.ChannelDisplay ch = GetControlFromChannel(channelNo);
            if (ch != null)
            {
                if (rms == 0)
                    rms = 1;
                ch.rmsProgressBar.UseLimitLine = true;
                ch.rmsProgressBar.LimitLine = rms;
                // The handler is taken off while Value is set, so a heartbeat or a reset does not
                // send setlevel back to the service.
                ch.trackBar.ValueChanged -= TrackBar_ValueChanged;
                ch.trackBar.Value = rms - 96;
                ch.trackBar.ValueChanged += TrackBar_ValueChanged;
            }
        }

        /// <summary>
        /// Cancels any recording search, copies the view toggles, window size and splitter
        /// positions into Settings (the values Load reads back), then closes every channel. Errors
        /// while closing are only traced, so they never stop the form from closing.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            logger.Info("Closing application");
            try
            {
                // Any exception from Cancel is ignored, so the rest of the closing steps still
                // run.
                cancelSource?.Cancel();
            }
            catch { }
            Settings settings = new Settings();
            settings.ShowServiceExplorer = mnuServiceExplorer.Checked;
            settings.ShowStatusLog = mnuStatusLog.Checked;
            settings.WinSizeWidth = this.Width;
            settings.WinSizeHeight = this.Height;
            settings.SplitterDistance = splitContainer2.SplitterDistance;
            settings.SplitterDistanceDebugLog = splitContainer4.SplitterDistance;

            try
            {
                CloseAllVoxChannels();
            }
            catch (Exception ex)
            {
                logger.Trace(ex);
            }
        }

        #region Service controller

        /// <summary>
        /// Handles the tree's "Start service" item. The channel comes from the selected node's Tag,
        /// and the start runs on a worker. The display appears later, when the status event reports
        /// Running.
        /// </summary>
        private async void btnStart1_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null)
                return;

            // treeView1_MouseUp selected the clicked channel node before the menu opened.
            int channel = (int)treeView1.SelectedNode.Tag;

            if (!CheckPasswordProtection(channel, SecEnum.StartService))
                return;

            SetStatus("Ready", SystemColors.Control);
            this.Cursor = Cursors.AppStarting;
            try
            {
                await StartServiceAsync(channel);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Handles "Stop service". It first tells the service over the pipe to disable the channel,
        /// resets the display, and then stops the service.
        /// </summary>
        private async void btnStop1_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null)
                return;

            int channel = (int)treeView1.SelectedNode.Tag;

            if (!CheckPasswordProtection(channel, SecEnum.StopService))
                return;

            this.Cursor = Cursors.AppStarting;
            try
            {
                SnooperPipe.SendMessageToPipe("disable", channel);
                SetChannelVisualOff(channel);

                await StopServiceAsync(channel);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Closes the channel's connection, then stops the service on a worker and waits up to 15
        /// seconds for Stopped. If the wait runs out, WaitForStatus throws a timeout exception to
        /// the awaiting caller. The display is reset afterwards on the caller's context.
        /// </summary>
        private async Task StopServiceAsync(int channel)
        {
            await Task.Run(() =>
            {
                VoxChannel ch = VoxChannels.Find(s => s.ChannelNumber == channel);
                if (ch == null)
                    return;

                CloseWcfChannel(ch);

                // ServiceController keeps its last status until Refresh, so the status is read
                // fresh before deciding to stop.
                ch.Service.Refresh();
                if (ch.Service.Status == ServiceControllerStatus.Running)
                {
                    ch.Service.Stop();
                    ch.Service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 15));
                }
            });
            SetChannelVisualOff(channel);
        }

        /// <summary>
        /// Starts the channel's service on a worker if it is not running and waits up to 15
        /// seconds. Errors are logged, not thrown, so Task.WhenAll in the start-all handler always
        /// completes. The UI changes come later through the status event and the heartbeat.
        /// </summary>
        private async Task StartServiceAsync(int channel)
        {
            await Task.Run(() =>
            {
                VoxChannel ch = VoxChannels.Find(s => s.ChannelNumber == channel);
                if (ch == null)
                    return;

                ch.Service.Refresh();
                if (ch.Service.Status != ServiceControllerStatus.Running)
                {
                    try
                    {
                        logger.Info("Starting service: " + chDescr.GetChannelDescription(channel).DisplayName);
                        ch.Service.Start();
                        ch.Service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 15));
                        logger.Info("Waiting for heartbeat: " + chDescr.GetChannelDescription(channel).DisplayName);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                    }
                }
            });
        }

        /// <summary>
        /// Handles "Configure...". A running service is first stopped after confirmation, waiting
        /// up to 15 seconds on the UI thread. Then the configuration program is started for that
        /// channel in its own directory.
        /// </summary>
        private void btnConfig1_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null)
                return;

            int ch = (int)treeView1.SelectedNode.Tag;

            if (!CheckPasswordProtection(ch, SecEnum.ConfigureChannel))
                return;

            logger.Debug("Config button clicked channel " + ch);

            Settings settings = new Settings();
            // The channel is found by its number, whatever the order of VoxChannels.
            VoxChannel vch = VoxChannels.Find(s => s.ChannelNumber == ch);
            if ((vch != null) && (vch.Service.Status == ServiceControllerStatus.Running))
            {

                // Answering No leaves the service running and opens nothing.
                if (MessageBox.Show("This will stop the service: '" + chDescr.GetChannelDescription(ch).DisplayName + "'.\nContinue?", "Configuration", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                    return;

                this.Cursor = Cursors.AppStarting;
                vch.Service.Stop();
                vch.Service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 15));
            }

            this.Cursor = Cursors.AppStarting;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(settings.SnooperProPath, SnooperExeName);
                startInfo.UseShellExecute = true;
                // Channel 3, for example, gives the argument "-id=3".
                startInfo.Arguments = "-id=" + ch;
                startInfo.WorkingDirectory = Path.GetDirectoryName(startInfo.FileName);
                // When the file does not exist, an error is logged and nothing starts. The finally
                // block still restores the cursor.
                if (!File.Exists(startInfo.FileName))
                {
                    logger.Error("Configure: " + startInfo.FileName + " not found!");
                    return;
                }
                Process.Start(startInfo);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion

        /// <summary>
        /// The Listen button's Tag is the channel number. The password check for listening comes
        /// before the player is built.
        /// </summary>
        private void btnListen1_Click(object sender, EventArgs e)
        {
            int channel = Convert.ToInt32((sender as Button).Tag);

            if (!CheckPasswordProtection(channel, SecEnum.AudioListen))
                return;

            logger.Debug("Listen button clicked channel " + channel);
            StartPlayer(channel);
        }

        /// <summary>
        /// Toggles recording for one channel over the pipe. The button's image index, set by
        /// SetActive, tells which way: 1 sends disable, anything else sends enable. The check
        /// passes -1 as the channel, so the per-channel exclusion list applies only if it contains
        /// -1.
        /// </summary>
        private void btnStartStop_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.ConfigureChannel))
                return;

            int channel = (int)(sender as Button).Tag;
            if ((sender as Button).ImageIndex == 1)
            {
                SnooperPipe.SendMessageToPipe("disable", channel);
                (sender as Button).ImageIndex = 1;
                SetChannelVisualOff(channel);
                return;
            }

            // The wait cursor stays until the next heartbeat from the channel.
            SnooperPipe.SendMessageToPipe("enable", channel);
            SetWaitCursor(channel, Cursors.WaitCursor);
            (sender as Button).ImageIndex = 0;
        }

        /// <summary>
        /// Opens audio for one channel while no player exists. It turns on PCM streaming over the
        /// channel's connection and builds the player from the last heartbeat's rate and channel
        /// value plus one, so a value of 0 gives mono. A modal window stays open while listening.
        /// When it closes, streaming is turned off and the player dropped. Because the window is
        /// modal, only one channel can be heard at a time.
        /// </summary>
        private void StartPlayer(int channel)
        {
            if (player == null)
            {

                logger.Debug("Initiating PcmPlayer");

                // Also finds the channel by its number, and needs an open WCF channel to send
                // "pcm on".
                VoxChannel ch = VoxChannels.Find(s => s.ChannelNumber == channel);

                ch.Channel.Client.Command("pcm on");

                // The player's Tag is what Channel_SnooperPcmDataEvent compares with each event's
                // channel.
                player = new AudioPlayer.PcmPlayer(ch.SampleRate, ch.SoundChannels + 1);
                player.Tag = channel;

                Thread.Sleep(10);
                player.Play();

                frmAudioPlaying frm = new frmAudioPlaying();
                frm.lblText.Text = "Listening to audio on:\n'" + chDescr.GetChannelDescription(channel).DisplayName + "'";
                // ShowDialog blocks until the listening window is closed. Streaming is then
                // switched off, unless the service has stopped meanwhile, and the player is dropped
                // either way.
                frm.ShowDialog();

                try
                {
                    ch.Channel?.Client.Command("pcm off");
                }
                finally
                {
                    StopPlayer();
                }
            }
        }

        /// <summary>
        /// Stops playback and clears the field. A PCM task already running keeps its own reference
        /// to the player.
        /// </summary>
        private void StopPlayer()
        {
            if (player != null)
            {
                player.Stop();

                player = null;
            }
        }

        /// <summary>
        /// Reconnects a channel on the thread pool. It closes any existing connection and queues a
        /// new one through StartWcfChannelThread. Nothing happens if the channel is no longer in
        /// VoxChannels.
        /// </summary>
        private void StartChannelThread(int channel)
        {
            ThreadPool.QueueUserWorkItem((state) =>
            {
                VoxChannel ch = VoxChannels.Find(s => s.ChannelNumber == channel);
                if (ch == null)
                    return;

                CloseWcfChannel(ch);

                StartWcfChannelThread(ch);
            });
        }


        /// <summary>
        /// Resets a display to idle. The level is reset first because SetRmsValue skips inactive
        /// displays, then the channel is marked inactive, the limit line dropped to the bottom and
        /// the recording lamp turned off. Channels without a display only get their
        /// VoxChannel.Active cleared.
        /// </summary>
        private void SetChannelVisualOff(int channel)
        {
            SetRmsValue(channel, -96);
            SetActive(channel, false);
            SetTriggLine(channel, -96, false);
            SetRecStatus(channel, false);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the application settings dialog. With security on, Setup always asks for the
        /// password, because its case has no opt-out flag. The notification flag is read again
        /// afterwards so a change applies at once.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.Setup))
                return;

            AppSettings.frmSettings frm = new AppSettings.frmSettings();
            frm.ShowDialog();

            Settings settings = new Settings();
            showNotifications = settings.ShowNotifications;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAbout frm = new frmAbout();
            frm.ShowDialog();
        }

        /// <summary>
        /// Counts the files and total bytes below a channel's recording directory, taken from
        /// DEFAULTDIR in its snooper.ini, and finds the newest write time. A missing directory
        /// returns 0, 0 and DateTime.MinValue. An empty directory makes First throw, which the
        /// catch turns into the same result. A failure part way leaves the totals counted so far.
        /// </summary>
        private int GetFileCount(int channel, out DateTime lastWriteTime, out long filesize)
        {
            int count = 0;
            filesize = 0;
            lastWriteTime = DateTime.MinValue;
            string dir = SnooperSettings.IniFile(channel, "snooper.ini").ReadString("GENERAL", "DEFAULTDIR", "");
            if (System.IO.Directory.Exists(dir))
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(dir);
                    // The directory tree is read twice: once to find the newest file and once to
                    // sum sizes and count.
                    var newestFile = di.GetFiles("*.*", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTime).First();

                    lastWriteTime = newestFile.LastWriteTime;
                    DirectoryInfo d = new DirectoryInfo(dir);
                    filesize = 0;
                    foreach (var file in d.EnumerateFiles("*", SearchOption.AllDirectories))
                    {
                        filesize += file.Length;
                        count++;
                    }
                }
                catch (Exception ex)
                {
                    logger.Trace(ex, "GetFileCount: " + ex.Message);
                }
            }
            return count;
        }

        /// <summary>
        /// Runs once the form is on screen. It paints, discovers the channels, then wakes the
        /// maintenance loop so the displays get totals at once. The quick setup dialog follows if
        /// the setting asks for it.
        /// </summary>
        private async void frmMain_Shown(object sender, EventArgs e)
        {
            Refresh();
            await StartAllVoxChannelsAsync();

            // Set only after discovery, so the early pass happens once the display controls can
            // start to exist.
            maintWaitGate.Set();

            Settings settings = new Settings();
            if (settings.ShowQuickSetup)
                mnuMultiChannelSetup_Click(sender, null);
        }

        private void frmMain_Resize(object sender, EventArgs e)
        {
        }


        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts every known channel's service at the same time. Each StartServiceAsync runs on
        /// the pool, so the services are started in no set order.
        /// </summary>
        private async void btnStartAllServices_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.StartService))
                return;

            SetStatus("Ready", SystemColors.Control);
            logger.Debug("Start all services button clicked");
            this.Cursor = Cursors.AppStarting;
            try
            {
                await Task.WhenAll(VoxChannels.Select(s => StartServiceAsync(s.ChannelNumber)));
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Disables recording on each running channel one by one, then stops all services at the
        /// same time. If any stop wait times out, WhenAll throws once every stop has finished, and
        /// the cursor is still restored.
        /// </summary>
        private async void btnStopAllservices_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.StopService))
                return;

            logger.Debug("Stop all services button clicked");
            this.Cursor = Cursors.AppStarting;
            try
            {
                await DisableAllChannelsAsync();
                await Task.WhenAll(VoxChannels.Select(s => StopServiceAsync(s.ChannelNumber)));

            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows a tray balloon for 3000 ms when notifications are on. The tray icon becomes
        /// visible on the first balloon and stays visible.
        /// </summary>
        private void showBalloon(string title, string body)
        {
            if (showNotifications)
            {
                notifyIcon1.BalloonTipTitle = title;
                notifyIcon1.BalloonTipText = body;
                notifyIcon1.Visible = true;
                notifyIcon1.ShowBalloonTip(3000);
            }
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Restores the window from minimized and shows its taskbar button.
        /// </summary>
        private void openVOXMasterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.ShowInTaskbar = true;
        }

        /// <summary>
        /// The menu item has CheckOnClick, so Checked has already flipped when Click runs.
        /// Unchecked collapses the log pane.
        /// </summary>
        private void debugLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            splitContainer4.Panel2Collapsed = !mnuStatusLog.Checked;
        }

        /// <summary>
        /// After confirmation it disables, stops and uninstalls every channel service. It then
        /// rebuilds the channel set, which is empty unless services remain.
        /// </summary>
        private async void mnuUninstallAllServices_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.SetupService))
                return;

            if (MessageBox.Show("This will uninstall all Snooper Professional channels.\nProceed?", "UnInstall services", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                this.Cursor = Cursors.AppStarting;
                try
                {
                    await DisableAllChannelsAsync();
                    await Task.WhenAll(VoxChannels.Select(s => StopServiceAsync(s.ChannelNumber)));
                    await UnInstallAllServicesAsync();
                    CloseAllVoxChannels();
                    await StartAllVoxChannelsAsync();
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Queries the services again and starts each uninstall 100 ms after the previous one
        /// without waiting for it, then waits for all of them. The catch sees only errors thrown
        /// before an uninstall's first await; later errors surface from WhenAll.
        /// </summary>
        private async Task UnInstallAllServicesAsync()
        {
            List<ServiceController> services = await Task.Run(() => frmServiceSetup.GetSnooperServices());
            List<Task> jobs = new List<Task>();
            for (int i = 0; i <= services.Count - 1; i++)
            {
                try
                {
                    jobs.Add(UnInstallServiceAsync(services[i]));
                    await Task.Delay(100);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "UnInstall fail service: " + services[i].DisplayName);
                }
            }
            await Task.WhenAll(jobs);
        }

        /// <summary>
        /// Uninstalls one channel's service. The status handler is removed and monitoring stopped
        /// first, so the stop caused by uninstalling does not rebuild the display. Then the
        /// connection is closed, the service uninstalled and the display, tree node and list entry
        /// removed. Services whose channel number is not above 0 are skipped.
        /// </summary>
        private async Task UnInstallServiceAsync(ServiceController sc)
        {
            VoxChannel toDelete = null;
            int chNo = VoxChannel.GetChannelFromService(sc);

            if (chNo > 0)
            {
                toDelete = VoxChannels.Find(s => s.ChannelNumber == chNo);
                if (toDelete != null)
                {
                    toDelete.ServiceStatusChanged -= Ch_ServiceStatusChanged;
                    toDelete.StopMonitoring();
                    // Closed on a worker, so the unsubscribe and close calls do not block the UI
                    // thread.
                    await Task.Run(() => CloseWcfChannel(toDelete));
                }

                await frmServiceSetup.UnInstallServiceAsync(chNo);
                SetChannelVisualOff(chNo);
                RemoveChannelControl(chNo);
                TreeViewRemoveChannel(chNo);
                // toDelete can be null when no VoxChannel had this number, and List.Remove then
                // just returns false.
                VoxChannels.Remove(toDelete);
            }
        }

        /// <summary>
        /// Applies a multi-channel setup file. If any known service runs, the user is asked to stop
        /// all of them, and answering No cancels the whole action. After the dialog returns OK, the
        /// general settings are written into each listed channel's snooper.ini and the channel set
        /// is refreshed.
        /// </summary>
        private async void mnuMultiChannelSetup_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.ConfigureChannel))
                return;

            logger.Debug("Apply config file clicked");
            DialogResult dr = DialogResult.Yes;
            VoxChannel ch = VoxChannels.Find(s => s.Service.Status == ServiceControllerStatus.Running);
            if (ch != null)
            {
                dr = MessageBox.Show("All running services will be stopped in order to configure the channels.\nProceed?", "Stop services", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                if (dr == DialogResult.Yes)
                {
                    this.Cursor = Cursors.WaitCursor;

                    try
                    {
                        await Task.WhenAll(VoxChannels.Select(s => StopServiceAsync(s.ChannelNumber)));
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }

            }

            if (dr == DialogResult.Yes)
            {
                frmApplyXmlFile frm = new frmApplyXmlFile();
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    foreach (frmApplyXmlFile.ChannelSetup c in frm.Channels)
                        SetSnooperGeneralSettings(c.Channel, c.Port, c.WcfEnable, c.DevId, c.Dir, c.RecWhenStart, c.EnumerateDevId);
                    // btnRefresh_Click is async void, so this call returns at its first await and
                    // the rebuild finishes later.
                    btnRefresh_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Opens the service install dialog and rebuilds the channel set when it returns OK.
        /// </summary>
        private void mnuInstallAllServices_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.SetupService))
                return;

            logger.Debug("Install all service clicked");
            frmServiceSetup fm = new frmServiceSetup();
            if (fm.ShowDialog() == DialogResult.OK)
            {
                btnRefresh_Click(this, null);
            }
        }

        /// <summary>
        /// Writes one channel's WCF port and enable flag and its start-recording flag into its
        /// snooper.ini. The device id is written only when enumerateDevId is true, and the
        /// directory only when it is non-empty, so an empty path keeps the existing DEFAULTDIR.
        /// START3 is stored as 1 or 0.
        /// </summary>
        private void SetSnooperGeneralSettings(int channel, int port, bool wcfEnable,
            int devid, string dir, bool recWhenStart, bool enumerateDevId)
        {
            logger.Debug("Writing Snooper Multi channel ini settings " + channel);

            SnooperSettings.IniFile(channel, "snooper.ini").Write("WCF", "PORT", port);
            SnooperSettings.IniFile(channel, "snooper.ini").Write("WCF", "ENABLED", wcfEnable);
            if (enumerateDevId)
                SnooperSettings.IniFile(channel, "snooper.ini").Write("GENERAL", "DEVID", devid);

            if (dir != string.Empty)
                SnooperSettings.IniFile(channel, "snooper.ini").Write("GENERAL", "DEFAULTDIR", dir);

            SnooperSettings.IniFile(channel, "snooper.ini").Write("GENERAL", "START3", recWhenStart ? 1 : 0);
        }

        /// <summary>
        /// One member per protected action. Each one except Setup is tied to its own protect flag
        /// in Settings.
        /// </summary>
        enum SecEnum { Setup, StartService, StopService, AudioListen, SetupService, ConfigureChannel, ViewRecordings }
        /// <summary>
        /// Returns true without asking when security is off or the action's protect flag is off.
        /// Setup has no flag and always reaches the password step. Channels in the comma-separated
        /// exclusion list are let through as exact string matches, so "2,5" excludes 2 and 5 while
        /// "2, 5" excludes only 2. Otherwise the password dialog must return something other than
        /// Cancel and the entered text must equal the stored password.
        /// </summary>
        private bool CheckPasswordProtection(int channel, SecEnum func)
        {
            Settings settings = new Settings();
            // With security disabled every action is allowed.
            if (settings.EnableSecurity)
            {
                switch (func)
                {
                    case SecEnum.Setup:
                        break;
                    case SecEnum.StartService:
                        if (!settings.ProtectStartService)
                            return true;
                        break;
                    case SecEnum.StopService:
                        if (!settings.ProtectStopService)
                            return true;
                        break;
                    case SecEnum.AudioListen:
                        if (!settings.ProtectAudioListen)
                            return true;
                        break;
                    case SecEnum.SetupService:
                        if (!settings.ProtectInstallService)
                            return true;
                        break;
                    case SecEnum.ConfigureChannel:
                        if (!settings.ProtectChannelConfig)
                            return true;
                        break;
                    case SecEnum.ViewRecordings:
                        if(!settings.ViewRecordings)
                            return true;
                        break;

                }
                // Handlers that pass -1 are excluded only when the list contains "-1".
                if (settings.ExcludeChannels.Split(',').Any(ss => ss == channel.ToString()))
                    return true;

                frmPassword frm = new frmPassword();
                if (frm.ShowDialog() == DialogResult.Cancel)
                    return false;

                // A wrong password logs a warning, shows a message and refuses the action.
                if (frm.edtPassword.Text != settings.Password)
                {
                    logger.Warn("Invalid password entered.");
                    MessageBox.Show("Invalid password entered.", "Password error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Endless background loop. Each pass counts every licensed channel's recordings, posts
        /// each channel's figures to its display and then posts the grand total to the status bar.
        /// An exception, for example BeginInvoke after the form has gone, is logged at debug level
        /// and the loop goes on.
        /// </summary>
        private void MaintenanceThread()
        {
            logger.Info("Maintenance thread started!");
            while (true)
            {
                logger.Trace("Doing maintenance work.");

                try
                {
                    int licChannels = SnooperSettings.GetLicenseChannelCountLimit();

                    long totalSize = 0;
                    long totalCount = 0;
                    // Loop index 0 is channel 1. For a licence of 4 it visits channels 1 to 4.
                    for (int ch = 0; ch < licChannels; ch++)
                    {
                        long filesize;
                        DateTime dt;

                        // filesize, dt, ret and chNo are declared inside the loop, so each posted
                        // delegate keeps the values of its own channel.
                        int ret = GetFileCount(ch + 1, out dt, out filesize);
                        int chNo = ch + 1;

                        totalSize += filesize;
                        totalCount += ret;

                        this.BeginInvoke((MethodInvoker)delegate ()
                        {
                            SetInfoDisplay(chNo, ret, Tools.BytesToString(filesize), dt == DateTime.MinValue ? "" : dt.ToString("yyyy-MM-dd HH:mm:ss"));
                        });
                        // A short pause between channels so the posted updates do not all queue at
                        // once.
                        Thread.Sleep(10);
                    }
                    this.BeginInvoke((MethodInvoker)delegate ()
                    {
                        lblTotalRecSize.Text = string.Format("Total recordings: {0} ({1})", Tools.BytesToString(totalSize), totalCount);
                    });
                }
                catch (Exception ex)
                {
                    logger.Debug(ex, "Maintenance thread hickup. No worries!");
                }
                // Wakes after 10 seconds or as soon as the gate is set. An AutoResetEvent resets
                // itself on release, so each Set gives one early pass.
                maintWaitGate.WaitOne(new TimeSpan(0, 0, 10));
            }
        }

        /// <summary>
        /// Opens the channel names editor and rebuilds the recordings filter with the new names on
        /// OK. The tree and the displays keep the old names until the next refresh.
        /// </summary>
        private void channelNamesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.ConfigureChannel))
                return;

            frmChannelNames frm = new frmChannelNames();

            DialogResult ret = frm.ShowDialog();
            if (ret == DialogResult.OK)
            {
                UpdateChannelFilter();
            }
        }

        /// <summary>
        /// Collapses the tree pane when the menu item is unchecked. CheckOnClick has already
        /// flipped Checked.
        /// </summary>
        private void serviceExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            splitContainer2.Panel1Collapsed = !mnuServiceExplorer.Checked;
        }

        /// <summary>
        /// Lists every file below a channel's recording directory whose last write time lies within
        /// start and stop, both ends included, oldest first. The scan runs on the pool. A directory
        /// that does not exist, including an empty DEFAULTDIR, gives null, which
        /// AddRecordingToListView accepts.
        /// </summary>
        private async Task<List<FileInfo>> GetFilteredRecordingsAsync(int channel, DateTime start, DateTime stop)
        {
            string dir = SnooperSettings.IniFile(channel, "snooper.ini").ReadString("GENERAL", "DEFAULTDIR", "");
            if (Directory.Exists(dir))
            {
                return await Task.Run(() =>
                {
                    var di = new DirectoryInfo(dir);
                    return di.GetFiles("*.*", SearchOption.AllDirectories).Where(file => (file.LastWriteTime >= start) && (file.LastWriteTime <= stop))
                    .OrderBy(f => f.LastWriteTime).ToList();
                });
            }
            else
            {
                logger.Warn($"Directory {dir} does not exist for channel {channel}");
                return null;
            }
        }

        /// <summary>
        /// Links a found file to its row in lvRecordings. IsSet becomes true once the duration and
        /// refreshed size are written.
        /// </summary>
        public class AudioLengthItem
        {
            public bool IsSet;
            public FileInfo fileInfo;
            public ListViewItem lvItem;
        }

        private async void btnSearchFiles_Click(object sender, EventArgs e)
        {
            // A running duration pass checks the token before each file, and a running search
            // after each channel. The short delay lets them reach that check before the old source
            // is disposed. The new source is in place first, so a second click cancels this one.
            CancellationTokenSource oldSource = cancelSource;
            oldSource.Cancel();
            cancelSource = new CancellationTokenSource();
            CancellationToken ct = cancelSource.Token;
            await Task.Delay(100);
            oldSource.Dispose();
            // A newer click during the delay has cancelled this token, so only the latest search
            // goes on.
            if (ct.IsCancellationRequested)
                return;

            List<AudioLengthItem> audioLengthList = new List<AudioLengthItem>();
            DateTime startdate = dateTimePicker1.Value;
            DateTime stopdate = dateTimePicker2.Value;

            // The search covers whole days. A From value at 14:32 becomes midnight of that day and
            // To becomes 23:59:59 of its day, so the 3rd to the 5th covers three full days. A From
            // date after To finds nothing.
            startdate = startdate.Date + new TimeSpan(0, 0, 0);
            stopdate = stopdate.Date + new TimeSpan(23, 59, 59);

            // The sorter is taken off while rows are added, so the list is not re-sorted after
            // each Add.
            lvRecordings.ListViewItemSorter = null;
            lvRecordings.BeginUpdate();
            this.Cursor = Cursors.AppStarting;
            try
            {
                lvRecordings.Items.Clear();
                string inputFilter = cboChannelFilter.Text.Trim();
                int licCount = SnooperSettings.GetLicenseChannelCountLimit();
                // An empty filter or "*" searches every licensed channel, in number order.
                if (inputFilter == string.Empty || inputFilter == "*")
                {
                    for (int i = 1; i <= licCount; i++)
                    {
                        var list = await GetFilteredRecordingsAsync(i, startdate, stopdate);
                        // Cancellation is checked after each channel. Rows already added stay, and
                        // the finally block still restores sorting and drawing.
                        if (ct.IsCancellationRequested)
                            return;
                        AddRecordingToListView(chDescr.GetChannelDescription(i).DisplayName, list, audioLengthList);
                    }
                }
                else
                {
                    List<int> addChannel = new List<int>();
                    // Each comma-separated part is matched against the display names with a
                    // case-sensitive Contains, without trimming. "Front,Desk" takes channels
                    // containing "Front" first, then those containing "Desk", and a channel
                    // matching both is listed once.
                    foreach (var searchForStr in inputFilter.Split(','))
                    {
                        for (int i = 1; i <= licCount; i++)
                        {
                            if (chDescr.GetChannelDescription(i).DisplayName.Contains(searchForStr) && addChannel.IndexOf(i) < 0)
                            {
                                addChannel.Add(i);
                            }
                        }
                    }

                    foreach (var i in addChannel)
                    {
                        var list = await GetFilteredRecordingsAsync(i, startdate, stopdate);
                        if (ct.IsCancellationRequested)
                            return;
                        AddRecordingToListView(chDescr.GetChannelDescription(i).DisplayName, list, audioLengthList);
                    }
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
                // Also when the search failed or was cancelled, so the list is not left frozen.
                lvRecordings.ListViewItemSorter = listViewSorter;
                KeepListViewSorted();
                lvRecordings.EndUpdate();
            }

            // Durations are worked out after the list is drawn again, so rows appear first with
            // "calculating".
            await CalculateLengthAsync(audioLengthList);
        }

        /// <summary>
        /// Adds one row per file with the channel, write time, name, size and duration columns. The
        /// size uses integer division, so 1500 bytes shows "1 KB" and anything under 1024 bytes
        /// shows "0 KB". Files other than wav, mp3 or flac are shown in grey with an empty
        /// duration.
        /// </summary>
        private void AddRecordingToListView(string channel, List<FileInfo> list, List<AudioLengthItem> infoList)
        {
            if (list != null)
            {
                foreach (var f in list)
                {

                    ListViewItem item = new ListViewItem(channel);
                    item.SubItems.Add(f.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    item.SubItems.Add(f.Name);
                    item.SubItems.Add((f.Length / 1024) + " KB");
                    item.Tag = f;

                    string ext = Path.GetExtension(f.FullName).ToLower();
                    if (!(ext.Equals(".wav") || ext.Equals(".mp3") || ext.Equals(".flac")))
                    {
                        item.ForeColor = Color.Gray;
                        item.SubItems.Add("");
                    }
                    else
                    {
                        item.SubItems.Add("calculating");
                    }

                    lvRecordings.Items.Add(item);
                    
                    
                    // Non-audio rows are queued too. GetAudioLengthAsync returns zero for them, so
                    // after the pass their duration reads 00:00:00.
                    infoList.Add(new AudioLengthItem { fileInfo = f, lvItem = item, IsSet = false });
                }
            }
        }

        /// <summary>
        /// Fills in durations one file at a time in list order. Each await resumes on the UI
        /// thread, so the row writes happen there. The token is taken from the source current when
        /// the pass begins, so the next Search click stops this pass before its next file. The size
        /// is read again from disk, so a file still growing shows its newer size.
        /// </summary>
        private async Task CalculateLengthAsync(List<AudioLengthItem> list)
        {
            logger.Info($"Start calculating audio duration of {list.Count} found files.");
            var ct = cancelSource.Token;

            List<Task> taskList = new List<Task>();
            foreach (var item in list)
            {
                if (ct.IsCancellationRequested)
                {
                    logger.Info("Cancelled ongoing calculation.");
                    break;
                }
                try
                {
                    if (item.IsSet == false)
                    {
                        var ts = await GetAudioLengthAsync(item.fileInfo.FullName);
                        item.lvItem.SubItems[3].Text = new FileInfo(item.fileInfo.FullName).Length / 1024 + " KB";
                        // TimeSpan.Hours runs from 0 to 23, so 3725 seconds shows 01:02:05 while a
                        // 25 hour file would show 01:00:00.
                        item.lvItem.SubItems[4].Text = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                        item.IsSet = true;
                    }
                }
                catch (Exception ex)
                {
                    logger.Debug(ex);
                }
            }

            await Task.WhenAll(taskList.ToArray());
            logger.Info("Done calculating audio duration.");
        }

        /// <summary>
        /// Writes the duration and refreshed size for one row, the same steps the loop in
        /// CalculateLengthAsync takes for each item.
        /// </summary>
        private async Task WriteAudioLengthAsync(AudioLengthItem item)
        {
            try
            {
                if (item.IsSet == false)
                {
                    var ts = await GetAudioLengthAsync(item.fileInfo.FullName);
                    item.lvItem.SubItems[3].Text = new FileInfo(item.fileInfo.FullName).Length / 1024 + " KB";
                    item.lvItem.SubItems[4].Text = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                    item.IsSet = true;
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex);
            }
        }

        /// <summary>
        /// Works out a file's duration on the pool by extension. mp3 and wav are rounded to whole
        /// seconds, so a 61.6 second wav gives 62 and shows 00:01:02, while flac is used as
        /// returned. Other extensions and any exception give zero.
        /// </summary>
        private async Task<TimeSpan> GetAudioLengthAsync(string fullName)
        {
            return await Task.Run(() =>
            {
                try
                {
                    double duration = 0;
                    if (Path.GetExtension(fullName).ToLower() == ".mp3")
                        duration = Math.Round(AudioTools.AudioHelper.GetMediaDuration(fullName));
                    else if (Path.GetExtension(fullName).ToLower() == ".wav")
                        duration = Math.Round(AudioTools.AudioHelper.GetWavFileDuration(fullName).TotalSeconds);
                    else if (Path.GetExtension(fullName).ToLower() == ".flac")
                        duration = AudioTools.AudioHelper.GetFlacFileDuration(fullName);

                    return TimeSpan.FromSeconds(duration);
                }
                catch (Exception ex)
                {
                    logger.Debug(ex);
                }
                return new TimeSpan(0);
            });
        }

        /// <summary>
        /// Opens the first selected file through explorer.exe, which hands it to the program
        /// registered for its type.
        /// </summary>
        private void btnPlayRec_Click(object sender, EventArgs e)
        {
            if (lvRecordings.SelectedItems.Count == 0)
                return;

            Process.Start("explorer.exe", ((FileInfo)lvRecordings.SelectedItems[0].Tag).FullName);
        }

        /// <summary>
        /// Opens the folder that holds the first selected recording.
        /// </summary>
        private void showInFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lvRecordings.SelectedItems.Count == 0)
                return;
            var item = lvRecordings.SelectedItems[0];

            var fileInfo = (FileInfo)item.Tag;
            Process.Start("explorer.exe", Path.GetDirectoryName(fileInfo.FullName));
        }

        /// <summary>
        /// Deletes every selected file after one confirmation and removes its row. An exception
        /// from File.Delete ends the loop, and the files and rows handled before it stay removed.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lvRecordings.SelectedItems.Count == 0)
                return;

            if (MessageBox.Show("Are you sure you want to delete selected files?", "Delete files", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                foreach (ListViewItem item in lvRecordings.SelectedItems)
                {
                    File.Delete(((FileInfo)item.Tag).FullName);
                    item.Remove();
                }
            }
        }

        private void lvRecordings_DoubleClick(object sender, EventArgs e)
        {
            btnPlayRec_Click(sender, e);
        }

        /// <summary>
        /// Handles the toolbar's disable-all button.
        /// </summary>
        private async void btnDisableAllChannels_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.ConfigureChannel))
                return;

            this.Cursor = Cursors.AppStarting;
            try
            {
                await DisableAllChannelsAsync();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Goes through the channels in list order. It sends "disable" over the pipe to each one
        /// whose service runs, waits 20 ms, and resets its display whether or not a message was
        /// sent. The status is the ServiceController's cached value.
        /// </summary>
        private async Task DisableAllChannelsAsync()
        {
            for (int i = 0; i < VoxChannels.Count; i++)
            {
                int ch = VoxChannels[i].ChannelNumber;
                if ((VoxChannels[i].Service.Status == ServiceControllerStatus.Running))
                    await Task.Run(() =>
                    {
                        SnooperPipe.SendMessageToPipe("disable", ch);
                    });

                await Task.Delay(20);
                SetChannelVisualOff(ch);
            }
        }

        /// <summary>
        /// Sends "enable" to each channel whose service runs, one at a time with 20 ms between
        /// them. Each display keeps a wait cursor until its next heartbeat.
        /// </summary>
        private async void btnEnableAllChannels_Click(object sender, EventArgs e)
        {
            if (!CheckPasswordProtection(-1, SecEnum.ConfigureChannel))
                return;

            this.Cursor = Cursors.AppStarting;
            try
            {
                for (int i = 0; i < VoxChannels.Count; i++)
                {
                    int ch = VoxChannels[i].ChannelNumber;
                    if ((VoxChannels[i].Service.Status == ServiceControllerStatus.Running))
                    {
                        SetWaitCursor(ch, Cursors.WaitCursor);
                        await Task.Run(() =>
                        {
                            SnooperPipe.SendMessageToPipe("enable", ch);
                        });
                        await Task.Delay(20);
                    }
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Asks for the recordings password every time the Recordings tab is selected. A refusal
        /// disables Search and empties the list, but the tab itself stays open.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tabRecordings)
            {
                if (!CheckPasswordProtection(-1, SecEnum.ViewRecordings))
                {
                    btnSearch.Enabled = false;
                    lvRecordings.Items.Clear();
                }
                else
                {
                    btnSearch.Enabled = true;
                }
            }

        }

        /// <summary>
        /// Points the licence code's settings and log file at the shared configuration directory
        /// before opening the licence dialog. The channel set is rebuilt afterwards because the
        /// licensed channel count may have changed.
        /// </summary>
        private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Maintenance.IniSettings.SetAppDataPath(SnooperSettings.ConfigDirectory);
            Maintenance.LogManager.SetFilename(Path.Combine(SnooperSettings.ConfigDirectory, "log.txt"));

            var frm = new SnooperMainNet.LicenseHandling.frmLicense();
            frm.ShowDialog();

            btnRefresh_Click(sender, null);
        }

        /// <summary>
        /// Opens the audio viewer for exactly one selected recording. The extension check
        /// lowercases the path first, so ".WAV" counts as audio.
        /// </summary>
        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lvRecordings.SelectedItems.Count != 1)
                return;

            FileInfo fi = (FileInfo)lvRecordings.SelectedItems[0].Tag;
            if(Path.GetExtension(fi.FullName.ToLower()) != ".mp3" && Path.GetExtension(fi.FullName.ToLower()) != ".wav" && Path.GetExtension(fi.FullName.ToLower()) != ".flac")
            {
                MessageBox.Show("Only audio files can be edited", "Audio file error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            var av = new AudioViewer.AudioiVieverFormThread();
            av.Show(fi.FullName, this.Text);
        }

        /// <summary>
        /// Shows the properties of the channel selected in the tree. vc is null when no VoxChannel
        /// has that number.
        /// </summary>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null)
                return;

            int ch = (int)treeView1.SelectedNode.Tag;
            var vc = VoxChannels.Find(s => s.ChannelNumber == ch);
            frmService frm = new frmService();
            frm.MyService = vc;
            frm.ChannelDescription = chDescr.GetChannelDescription(ch).DisplayName;
            frm.ShowDialog();
        }

        /// <summary>
        /// The first click creates the sorter for the clicked column. Clicking the sorted column
        /// again reverses the direction, and a different column keeps whatever direction earlier
        /// clicks left. The column is then stored for KeepListViewSorted and the list sorted.
        /// </summary>
        private void lvRecordings_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (listViewSorter == null)
            {
                listViewSorter = new ItemComparer(e.Column);
            }
            else
            {
                // Determine if clicked column is already the column that is being sorted
                if (e.Column == listViewSorter.Column)
                {
                    // Reverse the current sort direction for this column
                    listViewSorter.Ascending = !listViewSorter.Ascending;
                }

            }
            lvRecordings.ListViewItemSorter = listViewSorter;

            listViewSorter.Column = e.Column;
            lastSortColumn = e.Column;
            lvRecordings.Sort();
        }

        /// <summary>
        /// Re-sorts after a search. If no header was ever clicked, it first creates the sorter for
        /// the last stored column, which is 0, the Channel column, at start.
        /// </summary>
        private void KeepListViewSorted()
        {
            if (listViewSorter == null)
            {
                listViewSorter = new ItemComparer(lastSortColumn);
            }

            logger.Debug("Sorting recording list view");
            lvRecordings.Sort();
        }

        /// <summary>
        /// Opens the NLog file target's log file through explorer.exe, which uses the program
        /// registered for its type.
        /// </summary>
        private void logToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("explorer.exe", Tools.GetLogFileName("file"));
        }

        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
    }
}
