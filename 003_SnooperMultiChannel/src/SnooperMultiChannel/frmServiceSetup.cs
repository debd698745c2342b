using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppSettings;
using NLog;

namespace SnooperMultiChannel
{
    /// <summary>
    /// Installs one recorder service for each licensed channel. The recorder installs and removes
    /// its own service: "snpr.exe -install -id=N" and "snpr.exe -uninstall -id=N", run from
    /// Settings.SnooperProPath.
    /// </summary>
    partial class frmServiceSetup : Form
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private const string SnooperExeName = "snpr.exe";
        private const string ServiceNamePrefix = "SnooperPro";

        public frmServiceSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The recorder services of this machine, ordered by channel number.
        /// </summary>
        public static List<ServiceController> GetSnooperServices()
        {
            // A service counts only if its name has the prefix and its channel number comes out
            // above zero; a prefixed name with no usable channel is left out.
            return ServiceController.GetServices()
                .Where(s => s.ServiceName.StartsWith(ServiceNamePrefix) && VoxChannel.GetChannelFromService(s) > 0)
                .OrderBy(s => VoxChannel.GetChannelFromService(s))
                .ToList();
        }

        public static Task UnInstallServiceAsync(int channel)
        {
            return RunSnooperAsync("-uninstall -id=" + channel);
        }

        private static Task RunSnooperAsync(string arguments)
        {
            return Task.Run(() =>
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(new Settings().SnooperProPath, SnooperExeName), arguments);
                startInfo.UseShellExecute = false;
                // The recorder runs with its own folder as working directory, not this program's.
                startInfo.WorkingDirectory = Path.GetDirectoryName(startInfo.FileName);
                logger.Info("Running " + startInfo.FileName + " " + arguments);
                using (Process p = Process.Start(startInfo))
                {
                    p.WaitForExit();
                    // A non-zero exit becomes an exception inside the task, so it surfaces at the
                    // await in btnInstall_Click.
                    if (p.ExitCode != 0)
                        throw new Exception(SnooperExeName + " " + arguments + " failed with exit code " + p.ExitCode);
                }
            });
        }

        private void frmServiceSetup_Load(object sender, EventArgs e)
        {
            lblInfo.Text = "Installs one recorder service for each of the " + SnooperSettings.GetLicenseChannelCountLimit() + " licensed channels.";
        }

        private async void btnInstall_Click(object sender, EventArgs e)
        {
            // Disabled so a second click cannot start a second install run while one is in
            // progress.
            btnInstall.Enabled = false;
            try
            {
                // The listing runs off the UI thread, while the loop continues on the UI thread,
                // so lstStatus can be updated directly.
                List<int> installed = (await Task.Run(() => GetSnooperServices())).Select(s => VoxChannel.GetChannelFromService(s)).ToList();
                for (int ch = 1; ch <= SnooperSettings.GetLicenseChannelCountLimit(); ch++)
                {
                    // Channels that already have a service are skipped, so pressing Install again
                    // after a failure only installs the missing ones.
                    if (!installed.Contains(ch))
                        await RunSnooperAsync("-install -id=" + ch);
                    lstStatus.Items.Add("Channel " + ch + ": installed");
                }
                // The dialog closes with OK only after every licensed channel succeeded.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Install services");
                lstStatus.Items.Add(ex.Message);
                btnInstall.Enabled = true;
            }
        }
    }
}
