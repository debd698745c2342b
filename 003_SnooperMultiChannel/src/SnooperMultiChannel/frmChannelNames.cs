using System;
using System.IO;
using System.Windows.Forms;
using AppSettings;

namespace SnooperMultiChannel
{
    /// <summary>
    /// Edits display name and description of each licensed channel in channelnames.xml. Channels
    /// the file does not name yet start from the generated "Channel N".
    /// </summary>
    partial class frmChannelNames : Form
    {
        private string fileName = Path.Combine(Settings.MultiChannelConfigurationDirectory, "channelnames.xml");

        public frmChannelNames()
        {
            InitializeComponent();
        }

        private void frmChannelNames_Load(object sender, EventArgs e)
        {
            ChannelDescription descr = new ChannelDescription(fileName);
            int count = Math.Max(SnooperSettings.GetLicenseChannelCountLimit(), descr.Channels.Count);
            for (int i = 1; i <= count; i++)
            {
                ChannelItem item = descr.GetChannelDescription(i);
                dgvChannels.Rows.Add(i, item.DisplayName, item.Description);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            dgvChannels.EndEdit();
            ChannelDescription descr = new ChannelDescription();
            foreach (DataGridViewRow row in dgvChannels.Rows)
            {
                descr.Channels.Add(new ChannelItem() { DisplayName = Convert.ToString(row.Cells[1].Value), Description = Convert.ToString(row.Cells[2].Value) });
            }
            descr.Serialize(fileName);
            DialogResult = DialogResult.OK;
        }
    }
}
