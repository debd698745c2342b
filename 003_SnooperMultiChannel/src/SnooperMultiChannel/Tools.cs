using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using NLog;
using NLog.Targets;

namespace SnooperMultiChannel
{
    static class Tools
    {
        private const int WM_SETREDRAW = 11;

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

        /// <summary>
        /// MAC address of the first working network interface that is not the loopback.
        /// </summary>
        public static string GetComputerMacAddress()
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0)
                .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                .FirstOrDefault();
            return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// First IPv4 address of this host's name.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return ip == null ? string.Empty : ip.ToString();
        }

        /// <summary>
        /// The file the NLog file target of that name writes to now.
        /// </summary>
        public static string GetLogFileName(string targetName)
        {
            FileTarget target = LogManager.Configuration.FindTargetByName<FileTarget>(targetName);
            return System.IO.Path.GetFullPath(target.FileName.Render(new LogEventInfo { TimeStamp = DateTime.Now }));
        }

        /// <summary>
        /// Stops the control from redrawing until ResumeDrawing. Where there is no user32 (Mono
        /// on Linux) the control keeps drawing.
        /// </summary>
        public static void SuspendDrawing(Control parent)
        {
            try
            {
                SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
            }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
        }

        public static void ResumeDrawing(Control parent)
        {
            try
            {
                SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
            parent.Refresh();
        }

        public static string BytesToString(long byteCount)
        {
            string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
            if (byteCount == 0)
                return "0 " + suf[0];
            long bytes = Math.Abs(byteCount);
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * num).ToString() + " " + suf[place];
        }

        /// <summary>
        /// Text protected for the current user (ProtectedData), kept as Base64.
        /// </summary>
        public static class DataProtection
        {
            public static string Protect(string text, string entropy)
            {
                byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(entropy), DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(data);
            }

            public static string Unprotect(string text, string entropy)
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(entropy), DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
        }
    }
}
