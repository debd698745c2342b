/*
 * Exposes the application's settings as properties backed by an ini file, which the constructor
 * opens in the multi-channel configuration folder under the executing assembly's name. Every
 * getter calls a typed read with a default, and every setter writes straight back, so no value is
 * cached in this class. The component-model attributes drive how a property grid shows the object:
 * Browsable(false) hides a property, Category and DisplayName group and label it, and
 * PasswordPropertyText masks the password. The license and machine-id properties have no setters
 * and take their values from the license file and a hardware lookup instead.
 */
using System;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security.Principal;
using System.Drawing.Design;
using NLog;

namespace AppSettings
{
    /// <summary>
    /// Holds no setting values itself; the reader is its only instance state, and every instance
    /// resolves the same file path.
    /// </summary>
    class Settings
    {
        /// <summary>
        /// Shared by all instances; within this class only the Password getter logs, when reading
        /// the stored password fails.
        /// </summary>
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Assigned once in the constructor; every ini-backed getter and setter goes through it.
        /// </summary>
        private IniHandler.IniReader inifile;

        public Settings()
        {
            // The ini name follows the assembly name, so an assembly named MyApp uses MyApp.ini;
            // evaluating MultiChannelConfigurationDirectory also creates that folder, so
            // constructing Settings touches the file system.
            string progName = Assembly.GetExecutingAssembly().GetName().Name;
            inifile = new IniHandler.IniReader(Path.Combine(MultiChannelConfigurationDirectory, progName + ".ini"));
        }

        /// <summary>
        /// Static so callers can use it without an instance; each get rebuilds the path and creates
        /// the folder when absent, so the result can be written into directly.
        /// </summary>
        public static string MultiChannelConfigurationDirectory
        {
            get
            {
                // Yields <LocalApplicationData>\Snooper Multi Channel\Multi channel, a subfolder
                // of SnooperSettings.ConfigDirectory.
                string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Snooper Multi Channel"), "Multi channel");
                if (!Directory.Exists(dir))
                {
                    // CreateDirectory also creates missing parent folders, so a first run with
                    // neither level present still succeeds.
                    Directory.CreateDirectory(dir);
                }
                return dir;
            }
        }

        /// <summary>
        /// The leading tab sorts before any letter, which pushes the tabbed categories and names
        /// above the plain ones in an alphabetically sorted grid; with no setter the entry is
        /// read-only.
        /// </summary>
        [Category("\tHW Info")]
        [DescriptionAttribute("Machine Id of this computer")]
        [DisplayName("\tComputer Machine Id (MAC address)")]
        [Browsable(true)]
        public string ComputerMachineId
        {
            // Recomputed on every read; it is never stored in the ini file.
            get { return SnooperMultiChannel.Tools.GetComputerMacAddress(); }
        }

        /// <summary>
        /// Hidden from the grid, so only code changes it; reads false while the key is absent.
        /// </summary>
        [Browsable(false)]
        public bool HttpEnable
        {
            get { return inifile.ReadBoolean("HTTPSERVER", "Enable", false); }
            set { inifile.Write("HTTPSERVER", "Enable", value); }
        }

        [Category("HTTP Server")]
        [DescriptionAttribute("Port for the HTTP server")]
        [DisplayName("Port number")]
        [Browsable(false)]
        public int Port
        {
            // 8084 is the default passed to the reader for a missing Port key; a set stores any
            // int without a range check.
            get { return inifile.ReadInteger("HTTPSERVER", "Port", 8084); }
            set { inifile.Write("HTTPSERVER", "Port", value); }
        }

        [Category("\tLicense")]
        [DescriptionAttribute("License product id")]
        [DisplayName("\tLicense product id")]
        [Browsable(true)]
        public string LicenseProductId
        {
            // Like LicenseOwner and LicenseExpireDate, this re-reads the license file on each get
            // and throws when the file or its element is missing, as the SnooperSettings getter
            // has no fallback.
            get { return AppSettings.SnooperSettings.GetLicenseId(); }
        }
        [Category("\tLicense")]
        [DescriptionAttribute("Maximum channels licensed to use on this computer")]
        [DisplayName("\tNumber of channels licensed")]
        [Browsable(true)]
        public int LicensedChannels
        {
            // Falls back to 1 when the license file has no ChannelCount element, but still throws
            // if the file itself is missing.
            get { return AppSettings.SnooperSettings.GetLicenseChannelCountLimit(); }
        }

        [Category("\tLicense")]
        [DescriptionAttribute("License owner")]
        [DisplayName("\tLicensed to")]
        [Browsable(true)]
        public string LicenseOwner
        {
            get { return AppSettings.SnooperSettings.GetLicensedToEmailAddress(); }
        }

        [Category("\tLicense")]
        [DescriptionAttribute("License expire date or trial time")]
        [DisplayName("\tLicense expire date")]
        [Browsable(true)]
        public string LicenseExpireDate
        {
            // Raw ValidTo text; no date parsing or expiry check happens here.
            get { return AppSettings.SnooperSettings.GetLicenseExpireDate(); }
        }


        [Category("Configuration")]
        [DescriptionAttribute("Path where Snooper Professional is installed")]
        [DisplayName("Snooper Pro path")]
        [EditorAttribute(typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SnooperProPath
        {
            // Defaults to the application's own base directory until a path is saved; the
            // FolderNameEditor attribute gives the grid entry a folder-browse button.
            get { return inifile.ReadString("Configuration", "SnooperProPath", AppDomain.CurrentDomain.BaseDirectory); }
            set { inifile.Write("Configuration", "SnooperProPath", value); }
        }

        [Category("Configuration")]
        [DescriptionAttribute("Show notifications")]
        [DisplayName("Show notifications")]
        [Browsable(false)]
        public bool ShowNotifications
        {
            get { return inifile.ReadBoolean("Configuration", "ShowNotifications", false); }
            set { inifile.Write("Configuration", "ShowNotifications", value); }
        }

        [Category("Configuration")]
        [DescriptionAttribute("Show quick setup dialog at startup")]
        [DisplayName("Show quick setup dialog")]
        [Browsable(true)]
        public bool ShowQuickSetup
        {
            // Defaults to true, so the dialog keeps showing until false is written.
            get { return inifile.ReadBoolean("Configuration", "ShowQuickSetup", true); }
            set { inifile.Write("Configuration", "ShowQuickSetup", value); }
        }

        [Category("Configuration")]
        [DescriptionAttribute("Auto scroll debug window. Restart is required.")]
        [DisplayName("Auto scroll debug window")]
        [Browsable(true)]
        public bool AutoScrollDebugWindow
        {
            get { return inifile.ReadBoolean("Configuration", "AutoScrollDebugWindow", true); }
            set { inifile.Write("Configuration", "AutoScrollDebugWindow", value); }
        }

        // ########## SECURITY ##########
        [Category("Security")]
        [DescriptionAttribute("Enable security lock. Password must be given for certain functions in the program.")]
        [DisplayName("\tEnable security lock")]
        public bool EnableSecurity
        {
            // With no keys written, the lock is off and, of the protect flags below, only
            // stop-service and install/uninstall protection default to true.
            get { return inifile.ReadBoolean("Security", "EnableSecurity", false); }
            set { inifile.Write("Security", "EnableSecurity", value); }
        }

        [Category("Security")]
        [DescriptionAttribute("Password for unlocking certain functions.")]
        [DisplayName("\tPassword")]
        [PasswordPropertyText(true)]
        public string Password
        {
            get
            {
                try
                {
                    // An empty stored value returns empty without calling Unprotect, so a password
                    // that was never set reads as empty.
                    string protect_password = inifile.ReadString("Security", "PASSWORD", "");
                    if (protect_password != string.Empty)
                    {
                        // Pairs with the Protect call in the setter, which passes the same entropy
                        // string.
                        return SnooperMultiChannel.Tools.DataProtection.Unprotect(protect_password, "PASSWORD_ENTROPY_PLACEHOLDER");
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                catch
                {
                    // Any failure while reading or unprotecting is logged and swallowed, so
                    // callers see an empty password exactly as if none were set.
                    logger.Warn("Error reading password");
                    return string.Empty;
                }
            }
            set
            {
                // Empty is written as is rather than protected, which keeps the getter's
                // empty-string check meaningful.
                if (value == string.Empty)
                {
                    inifile.Write("Security", "PASSWORD", "");
                }
                else
                {
                    inifile.Write("Security", "PASSWORD", SnooperMultiChannel.Tools.DataProtection.Protect(value, "PASSWORD_ENTROPY_PLACEHOLDER"));
                }
            }
        }

        [Category("Security")]
        [DescriptionAttribute("Password protect stop service")]
        [DisplayName("Password protect stop service")]
        public bool ProtectStopService
        {
            get { return inifile.ReadBoolean("Security", "ProtectStopService", true); }
            set { inifile.Write("Security", "ProtectStopService", value); }
        }

        [Category("Security")]
        [DescriptionAttribute("Password protect start service")]
        [DisplayName("Password protect start service")]
        public bool ProtectStartService
        {
            get { return inifile.ReadBoolean("Security", "ProtectStartService", false); }
            set { inifile.Write("Security", "ProtectStartService", value); }
        }

        [Category("Security")]
        [DescriptionAttribute("Password protect channel config")]
        [DisplayName("Password protect channel config")]
        public bool ProtectChannelConfig
        {
            get { return inifile.ReadBoolean("Security", "ProtectChannelConfig", false); }
            set { inifile.Write("Security", "ProtectChannelConfig", value); }
        }

        [Category("Security")]
        [DescriptionAttribute("Password protect service install/uninstall")]
        [DisplayName("Password protect service setup")]
        public bool ProtectInstallService
        {
            get { return inifile.ReadBoolean("Security", "ProtectInstallService", true); }
            set { inifile.Write("Security", "ProtectInstallService", value); }
        }

        [Category("Security")]
        [DescriptionAttribute("Password protect audio listening")]
        [DisplayName("Password protect audio listening")]
        public bool ProtectAudioListen
        {
            get { return inifile.ReadBoolean("Security", "ProtectAudioListen", false); }
            set { inifile.Write("Security", "ProtectAudioListen", value); }
        }

        [Category("Security")]
        [DescriptionAttribute("Password protect view recordings")]
        [DisplayName("Password protect view recordings")]
        public bool ViewRecordings
        {
            get { return inifile.ReadBoolean("Security", "ViewRecordings", false); }
            set { inifile.Write("Security", "ViewRecordings", value); }
        }

        [Category("Security")]
        [DescriptionAttribute("Comma separated string of channels to exclude from password protection.")]
        [DisplayName("Channels to exclude from protection")]
        [Browsable(false)]
        public string ExcludeChannels
        {
            // Hidden and kept as the raw comma-separated text; no splitting or validation happens
            // here.
            get { return inifile.ReadString("Security", "ExcludeChannels", ""); }
            set { inifile.Write("Security", "ExcludeChannels", value); }
        }

        // ##########  ERROR HANDLING  ##########
        [Category("Error handling")]
        [DescriptionAttribute("Log an error event when a service is stopped.")]
        [DisplayName("Log error when service is stopped")]
        [Browsable(false)]
        public bool GenerateErrorWhenServiceIsStopped
        {
            // Both error-handling flags are hidden from the grid and default to false.
            get { return inifile.ReadBoolean("ErrorHandling", "GenerateErrorWhenServiceIsStopped", false); }
            set { inifile.Write("ErrorHandling", "GenerateErrorWhenServiceIsStopped", value); }
        }

        [Category("Error handling")]
        [DescriptionAttribute("Log an error event when a channel receives no data.")]
        [DisplayName("Log error when a channel receives no data")]
        [Browsable(false)]
        public bool GenerateErrorWhenChannelReceivesNoPcmData
        {
            get { return inifile.ReadBoolean("ErrorHandling", "GenerateErrorWhenChannelReceivesNoPcmData", false); }
            set { inifile.Write("ErrorHandling", "GenerateErrorWhenChannelReceivesNoPcmData", value); }
        }


        //*******  HIDDEN SETTINGS  ************

        [Browsable(false)]
        public bool ShowServiceExplorer
        {
            get { return inifile.ReadBoolean("AppSettings", "ShowServiceExplorer", true); }
            set { inifile.Write("AppSettings", "ShowServiceExplorer", value); }
        }

        [Browsable(false)]
        public bool ShowStatusLog
        {
            get { return inifile.ReadBoolean("AppSettings", "ShowStatusLog", true); }
            set { inifile.Write("AppSettings", "ShowStatusLog", value); }
        }

        /// <summary>
        /// Window layout saved between sessions; the defaults give a 900 by 600 window with
        /// splitters at 225 and 350, and no value is range-checked.
        /// </summary>
        [Browsable(false)]
        public int WinSizeHeight
        {
            get { return inifile.ReadInteger("AppSettings", "WinSizeHeight", 600); }
            set { inifile.Write("AppSettings", "WinSizeHeight", value); }
        }

        [Browsable(false)]
        public int WinSizeWidth
        {
            get { return inifile.ReadInteger("AppSettings", "WinSizeWidth", 900); }
            set { inifile.Write("AppSettings", "WinSizeWidth", value); }
        }

        [Browsable(false)]
        public int SplitterDistance
        {
            get { return inifile.ReadInteger("AppSettings", "SplitterDistance", 225); }
            set { inifile.Write("AppSettings", "SplitterDistance", value); }
        }

        [Browsable(false)]
        public int SplitterDistanceDebugLog
        {
            get { return inifile.ReadInteger("AppSettings", "SplitterDistanceDebugLog", 350); }
            set { inifile.Write("AppSettings", "SplitterDistanceDebugLog", value); }
        }
    }
}
