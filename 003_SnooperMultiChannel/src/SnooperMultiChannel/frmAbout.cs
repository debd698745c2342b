using System.Reflection;
using System.Windows.Forms;

namespace SnooperMultiChannel
{
    /// <summary>
    /// Name and version of the program, taken from its assembly.
    /// </summary>
    partial class frmAbout : Form
    {
        public frmAbout()
        {
            InitializeComponent();
            AssemblyName name = typeof(frmAbout).Assembly.GetName();
            lblName.Text = name.Name;
            lblVersion.Text = "Version " + name.Version;
        }
    }
}
