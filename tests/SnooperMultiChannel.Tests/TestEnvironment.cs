using System;
using System.IO;

namespace SnooperMultiChannel.Tests
{
    /// <summary>
    /// Points LocalApplicationData at a throwaway folder (XDG_DATA_HOME) before the program reads it.
    /// The licence file written here is test data only.
    /// </summary>
    static class TestEnvironment
    {
        public static readonly string DataHome = Path.Combine(Path.GetTempPath(), "snooper-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs before any member is first used, so the variable is set before ConfigDirectory is
        /// read. On Unix, .NET resolves LocalApplicationData from XDG_DATA_HOME.
        /// </summary>
        static TestEnvironment()
        {
            Directory.CreateDirectory(DataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
        }

        /// <summary>
        /// Computed on every access, so it reflects the variable set above.
        /// </summary>
        public static string ConfigDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Snooper Multi Channel");

        static string LicenseFile => Path.Combine(ConfigDirectory, "licenses", "{1B452CEE-8C48-4C80-8F38-0121D6251645}.xml");

        public static void WriteLicense(int channels, string validTo = "2099-12-31")
        {
            // WriteAllText does not create missing folders. Any existing licence is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(LicenseFile));
            File.WriteAllText(LicenseFile, "<License><Id>test</Id><MachineId>test</MachineId><ValidTo>" + validTo +
                "</ValidTo><ChannelCount>" + channels + "</ChannelCount><Signature>test</Signature><LicensedToEmailAddress>test@localhost</LicensedToEmailAddress></License>");
        }

        public static void RemoveLicense()
        {
            if (File.Exists(LicenseFile))
                File.Delete(LicenseFile);
        }
    }
}
