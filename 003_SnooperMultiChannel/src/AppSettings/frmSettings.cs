using System.Windows.Forms;

namespace AppSettings
{
    /// <summary>
    /// Shows the settings in a PropertyGrid. Each setter of Settings writes its INI entry, so a
    /// change is stored as soon as the grid takes it.
    /// </summary>
    partial class frmSettings : Form
    {
        public frmSettings()
        {
            InitializeComponent();
            propertyGrid1.SelectedObject = new Settings();
        }
    }
}
