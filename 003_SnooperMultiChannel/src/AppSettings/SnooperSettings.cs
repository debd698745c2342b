/*
 * Locates per-channel ini files and reads fields from a license XML file, all under one
 * configuration folder in local application data. IniFile builds config-<channel> folders,
 * creating them as needed, while each license getter re-reads and re-parses the whole file on
 * every call and returns the first matching child of the root element.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AppSettings
{
    static class SnooperSettings
    {
        /// <summary>
        /// Unlike Settings.MultiChannelConfigurationDirectory, this getter only builds the path and
        /// never creates the folder.
        /// </summary>
        public static string ConfigDirectory
        {
            get
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Snooper Multi Channel");
            }
        }

        /// <summary>
        /// A folder part in defaultIniFileName is kept below the channel folder: IniFile(3,
        /// "plugins\x.ini") gives ...\config-3\plugins\x.ini, while the default gives
        /// ...\config-3\snooper.ini; the folder is created before the reader is returned.
        /// </summary>
        public static IniHandler.IniReader IniFile(int channelNumber, string defaultIniFileName = "snooper.ini")
        {
            string plugin_dir = Path.GetDirectoryName(defaultIniFileName);
            string dir = Path.Combine(ConfigDirectory, "config-" + channelNumber);
            if (!string.IsNullOrEmpty(plugin_dir))
            {
                dir = Path.Combine(dir, plugin_dir);
            }

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return new IniHandler.IniReader(Path.Combine(dir, Path.GetFileName(defaultIniFileName)));
        }

        public static int GetLicenseChannelCountLimit()
        {
            // Elements only looks at direct children of the root; a present but non-numeric
            // ChannelCount makes Convert.ToInt32 throw.
            IEnumerable<XElement> ele = XElement.Parse(File.ReadAllText(GetLicenseFilename())).Elements("ChannelCount");
            if (ele.Count() > 0)
            {
                return Convert.ToInt32(ele.First().Value);
            }
            else
            {
                return 1;
            }
        }

        static string GetLicenseFilename()
        {
            return Path.Combine(Path.Combine(SnooperSettings.ConfigDirectory, "licenses"), "{1B452CEE-8C48-4C80-8F38-0121D6251645}.xml");
        }

        /// <summary>
        /// These getters have no fallback: a missing file throws from ReadAllText and a missing
        /// element throws from First.
        /// </summary>
        public static string GetLicenseMachineId()
        {
            return XElement.Parse(File.ReadAllText(GetLicenseFilename())).Elements("MachineId").First().Value;
        }

        public static string GetLicenseExpireDate()
        {
            return XElement.Parse(File.ReadAllText(GetLicenseFilename())).Elements("ValidTo").First().Value;
        }

        public static string GetLicenseId()
        {
            return XElement.Parse(File.ReadAllText(GetLicenseFilename())).Elements("Id").First().Value;
        }

        public static string GetLicenseSignature()
        {
            return XElement.Parse(File.ReadAllText(GetLicenseFilename())).Elements("Signature").First().Value;
        }

        public static string GetLicensedToEmailAddress()
        {
            return XElement.Parse(File.ReadAllText(GetLicenseFilename())).Elements("LicensedToEmailAddress").First().Value;
        }
    }
}
