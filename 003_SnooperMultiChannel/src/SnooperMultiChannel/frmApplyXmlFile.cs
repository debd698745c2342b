using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using NLog;

namespace SnooperMultiChannel
{
    /// <summary>
    /// Reads a setup file that gives, per channel, the values frmMain writes into that channel's
    /// snooper.ini through SetSnooperGeneralSettings. number and port are required; wcfEnable
    /// defaults to true, recWhenStart to false, an absent dir keeps DEFAULTDIR, and DEVID is
    /// written only when devid is given:
    /// <code>
    /// <Setup>
    ///   <Channel number="1" port="8101" wcfEnable="true" devid="0" dir="/srv/rec/1" recWhenStart="false" />
    ///   <Channel number="2" port="8102" />
    /// </Setup>
    /// </code>
    /// </summary>
    partial class frmApplyXmlFile : Form
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public class ChannelSetup
        {
            public int Channel, Port, DevId;
            public bool WcfEnable, RecWhenStart, EnumerateDevId;
            public string Dir;
        }

        public List<ChannelSetup> Channels { get; private set; }

        public frmApplyXmlFile()
        {
            InitializeComponent();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                edtFileName.Text = openFileDialog1.FileName;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                Channels = XElement.Load(edtFileName.Text).Elements("Channel").Select(c => new ChannelSetup()
                {
                    Channel = (int)c.Attribute("number"),
                    Port = (int)c.Attribute("port"),
                    WcfEnable = (bool?)c.Attribute("wcfEnable") ?? true,
                    DevId = (int?)c.Attribute("devid") ?? 0,
                    EnumerateDevId = c.Attribute("devid") != null,
                    Dir = (string)c.Attribute("dir") ?? string.Empty,
                    RecWhenStart = (bool?)c.Attribute("recWhenStart") ?? false
                }).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Setup file " + edtFileName.Text);
                MessageBox.Show("The setup file could not be read:\n" + ex.Message, "Channel setup", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
