using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppSettings;
using Xunit;

namespace SnooperMultiChannel.Tests
{
    /// <summary>
    /// The dialogs of the program, opened through frmMain's own handlers and answered by a timer
    /// that finds the open dialog (P2, P3, P4 and Tools->Setup...).
    /// </summary>
    public class FormsTests
    {
        /// <summary>
        /// No fixture: each test builds its own frmMain on the test thread and writes the settings
        /// it relies on.
        /// </summary>
        public FormsTests()
        {
            Assert.NotNull(TestEnvironment.DataHome);
            TestEnvironment.WriteLicense(2);
            new Settings().EnableSecurity = false;
        }

        static void Invoke(frmMain main, string handler)
        {
            typeof(frmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Runs act on the first open form that matches, once.</summary>
        static void Answer(Func<Form, bool> match, Action<Form> act)
        {
            // A Windows Forms timer ticks through the message loop of the modal dialog, so it
            // fires while the handler blocks in ShowDialog. Arm it before the handler runs.
            Timer timer = new Timer() { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && match(x));
                if (f == null)
                    return;
                // Stopped before acting, so a dialog that stays open is answered only once.
                timer.Stop();
                act(f);
            };
            timer.Start();
        }

        static void Answer<T>(Action<T> act) where T : Form
        {
            Answer(f => f is T, f => act((T)f));
        }

        static void ClickOK(Form f)
        {
            f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
        }

        [Fact]
        public void SettingsDialogStoresWhatIsChanged()
        {
            frmMain main = new frmMain();
            // Starts at true so the dialog's change to false is observable.
            new Settings().AutoScrollDebugWindow = true;
            Answer<frmSettings>(f =>
            {
                PropertyGrid grid = f.Controls.OfType<PropertyGrid>().First();
                // Set through TypeDescriptor, the same path the property grid uses.
                TypeDescriptor.GetProperties(grid.SelectedObject)["AutoScrollDebugWindow"].SetValue(grid.SelectedObject, false);
                f.Close();
            });
            Invoke(main, "btnSettings_Click");
            Assert.False(new Settings().AutoScrollDebugWindow);
        }

        [Fact]
        public void ProtectedFunctionRefusesWrongPassword()
        {
            Settings settings = new Settings();
            settings.Password = "secret";
            settings.EnableSecurity = true;
            // The stored password must not appear as plain text in the ini, yet must read back
            // unchanged.
            Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(Settings.MultiChannelConfigurationDirectory, "SnooperMultiChannel.ini")));
            Assert.Equal("secret", new Settings().Password);

            frmMain main = new frmMain();
            bool settingsShown = false;
            // This answer stays armed while no settings dialog opens, so it also serves the second
            // attempt below.
            Answer<frmSettings>(f => { settingsShown = true; f.Close(); });
            Answer<frmPassword>(f => { f.edtPassword.Text = "wrong"; f.DialogResult = DialogResult.OK; });
            // Closes the message shown after the wrong password.
            Answer(f => f.GetType().Name == "MessageBoxForm", f => f.Close());
            Invoke(main, "btnSettings_Click");
            Assert.False(settingsShown);

            Answer<frmPassword>(f => { f.edtPassword.Text = "secret"; f.DialogResult = DialogResult.OK; });
            Invoke(main, "btnSettings_Click");
            Assert.True(settingsShown);
        }

        [Fact]
        public void ChannelNamesAreSavedAndShownInTheFilter()
        {
            frmMain main = new frmMain();
            Answer<frmChannelNames>(f =>
            {
                DataGridView grid = f.Controls.OfType<DataGridView>().First();
                // Row 1 is channel 2; cell 1 holds the name and cell 2 the description.
                grid.Rows[1].Cells[1].Value = "Back door";
                grid.Rows[1].Cells[2].Value = "Yard";
                // sorted by name, "Back door" (channel 2) is the first row
                grid.Sort(grid.Columns[1], System.ComponentModel.ListSortDirection.Ascending);
                ClickOK(f);
            });
            Invoke(main, "channelNamesToolStripMenuItem_Click");

            ComboBox filter = (ComboBox)typeof(frmMain).GetField("cboChannelFilter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            // "*" leads the filter, followed by each channel's name, with the default name where
            // none was set.
            Assert.Equal(new object[] { "*", "Channel 1", "Back door" }, filter.Items.Cast<object>());
            ChannelItem item = new ChannelDescription(Path.Combine(Settings.MultiChannelConfigurationDirectory, "channelnames.xml")).GetChannelDescription(2);
            Assert.Equal("Yard", item.Description);
        }

        [Fact]
        public void SetupFileIsAppliedToEachChannel()
        {
            string file = Path.Combine(TestEnvironment.DataHome, "setup.xml");
            File.WriteAllText(file, "<Setup><Channel number=\"1\" port=\"8101\" devid=\"3\" dir=\"/tmp/rec1\" recWhenStart=\"true\" />" +
                "<Channel number=\"2\" port=\"8102\" wcfEnable=\"false\" /></Setup>");
            frmMain main = new frmMain();
            Answer<frmApplyXmlFile>(f =>
            {
                f.Controls.OfType<TextBox>().First().Text = file;
                ClickOK(f);
            });
            Invoke(main, "mnuMultiChannelSetup_Click");

            IniHandler.IniReader ini1 = SnooperSettings.IniFile(1), ini2 = SnooperSettings.IniFile(2);
            Assert.Equal(8101, ini1.ReadInteger("WCF", "PORT", 0));
            Assert.Equal(3, ini1.ReadInteger("GENERAL", "DEVID", -1));
            Assert.Equal("/tmp/rec1", ini1.ReadString("GENERAL", "DEFAULTDIR", ""));
            Assert.Equal(1, ini1.ReadInteger("GENERAL", "START3", 0));
            Assert.Equal(8102, ini2.ReadInteger("WCF", "PORT", 0));
            Assert.False(ini2.ReadBoolean("WCF", "ENABLED", true));
            // Channel 2's entry has no devid, so DEVID must stay unwritten and the default -1
            // comes back.
            Assert.Equal(-1, ini2.ReadInteger("GENERAL", "DEVID", -1));
        }
    }
}
