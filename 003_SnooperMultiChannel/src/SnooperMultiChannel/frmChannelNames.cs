using System;
using System.IO;
using System.Linq;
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
        private ChannelDescription descr = new ChannelDescription();

        public frmChannelNames()
        {
            InitializeComponent();
        }

        private void frmChannelNames_Load(object sender, EventArgs e)
        {
            descr = new ChannelDescription(fileName);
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
            // Rows are saved in channel order, whatever order the grid shows. Without rows (the load
            // failed, e.g. without a licence) the names read from the file are written back as they were.
            var rows = dgvChannels.Rows.Cast<DataGridViewRow>().OrderBy(row => Convert.ToInt32(row.Cells[0].Value)).ToList();
            if (rows.Count > 0)
            {
                descr.Channels = rows.Select(row => new ChannelItem() { DisplayName = Convert.ToString(row.Cells[1].Value), Description = Convert.ToString(row.Cells[2].Value) }).ToList();
            }
            descr.Serialize(fileName);
            DialogResult = DialogResult.OK;
        }
    }
}
