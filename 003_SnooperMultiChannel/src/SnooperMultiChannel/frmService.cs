using System;
using System.Windows.Forms;

namespace SnooperMultiChannel
{
    /// <summary>
    /// Shows the service and channel properties of one channel. MyService is null when the
    /// channel has no VoxChannel; then only the name is shown. The heartbeat counts sound
    /// channels from 0, so one is added as frmMain does for the player.
    /// </summary>
    partial class frmService : Form
    {
        public VoxChannel MyService { get; set; }
        public string ChannelDescription { get; set; }

        public frmService()
        {
            InitializeComponent();
        }

        private void frmService_Load(object sender, EventArgs e)
        {
            Text = "Properties - " + ChannelDescription;
            AddProperty("Channel name", ChannelDescription);
            if (MyService == null)
                return;

            MyService.Service.Refresh();
            AddProperty("Channel number", MyService.ChannelNumber);
            AddProperty("Service name", MyService.Service.ServiceName);
            AddProperty("Display name", MyService.Service.DisplayName);
            AddProperty("Status", MyService.Service.Status);
            AddProperty("WCF port", MyService.WcfPort);
            AddProperty("Connected", MyService.Channel != null);
            AddProperty("Active", MyService.Active);
            AddProperty("Sample rate", MyService.SampleRate);
            AddProperty("Sound channels", MyService.SoundChannels + 1);
        }

        private void AddProperty(string name, object value)
        {
            lvProperties.Items.Add(new ListViewItem(new string[] { name, Convert.ToString(value) }));
        }
    }
}
