// Stand-in for the Windows service manager (System.ServiceProcess: ServiceController,
// ServiceControllerStatus, ServiceBase, TimeoutException). Mono's ServiceController throws
// NotImplementedException on Linux.
//
// An installed service is a file "<name>.service" in the folder ServiceFolder (under
// LocalApplicationData, so XDG_DATA_HOME moves it): line 1 the display name, line 2 the command
// line (program, then its arguments). Start runs the command line and writes the process id to
// "<name>.pid"; the service process (ServiceBase.Run) writes "<name>.run" once it runs and ends
// when Stop writes "<name>.stop". Every ServiceController, in any process, reads its status from
// these files and from whether the process is alive.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1, StartPending = 2, StopPending = 3, Running = 4,
        ContinuePending = 5, PausePending = 6, Paused = 7
    }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message) { }
    }

    public class ServiceController : IDisposable
    {
        public static string ServiceFolder
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ServiceManager");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        ServiceControllerStatus? status;

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; }

        public string DisplayName
        {
            get { return ReadEntry()[0]; }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (status == null)
                    status = Query();
                return status.Value;
            }
        }

        public static ServiceController[] GetServices()
        {
            return Directory.GetFiles(ServiceFolder, "*.service").OrderBy(f => f)
                .Select(f => new ServiceController(Path.GetFileNameWithoutExtension(f))).ToArray();
        }

        public void Refresh()
        {
            status = null;
        }

        public void Start()
        {
            string[] entry = ReadEntry();
            if (Query() != ServiceControllerStatus.Stopped)
                throw new InvalidOperationException("Service " + ServiceName + " is already running.");
            File.Delete(FileOf(".stop"));
            File.Delete(FileOf(".run"));
            string cmd = entry[1].Trim();
            string exe = cmd, args = "";
            if (cmd.StartsWith("\""))
            {
                int end = cmd.IndexOf('"', 1);
                exe = cmd.Substring(1, end - 1);
                args = cmd.Substring(end + 1).Trim();
            }
            else if (cmd.IndexOf(' ') > 0)
            {
                exe = cmd.Substring(0, cmd.IndexOf(' '));
                args = cmd.Substring(cmd.IndexOf(' ') + 1);
            }
            ProcessStartInfo psi = new ProcessStartInfo(exe, args) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(exe)) };
            psi.EnvironmentVariables["SERVICE_NAME"] = ServiceName;
            Process p = Process.Start(psi);
            File.WriteAllText(FileOf(".pid"), p.Id.ToString());
            Refresh();
        }

        public void Stop()
        {
            if (Query() == ServiceControllerStatus.Stopped)
                throw new InvalidOperationException("Service " + ServiceName + " is not running.");
            File.WriteAllText(FileOf(".stop"), "");
            Refresh();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Query() != desiredStatus)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
            }
            Refresh();
        }

        public void Dispose()
        {
        }

        /// <summary>Adds the entry of a service (what an installer does).</summary>
        public static void Install(string name, string displayName, string commandLine)
        {
            File.WriteAllLines(Path.Combine(ServiceFolder, name + ".service"), new[] { displayName, commandLine });
        }

        /// <summary>Removes the entry of a service; a running one is asked to stop.</summary>
        public static void Uninstall(string name)
        {
            ServiceController sc = new ServiceController(name);
            sc.ReadEntry();
            if (sc.Query() != ServiceControllerStatus.Stopped)
                sc.Stop();
            File.Delete(sc.FileOf(".service"));
        }

        string FileOf(string ext)
        {
            return Path.Combine(ServiceFolder, ServiceName + ext);
        }

        string[] ReadEntry()
        {
            string file = FileOf(".service");
            if (!File.Exists(file))
                throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
            return File.ReadAllLines(file);
        }

        ServiceControllerStatus Query()
        {
            ReadEntry();
            int pid;
            if (!File.Exists(FileOf(".pid")) || !int.TryParse(File.ReadAllText(FileOf(".pid")).Trim(), out pid) || !IsAlive(pid))
                return ServiceControllerStatus.Stopped;
            if (File.Exists(FileOf(".stop")))
                return ServiceControllerStatus.StopPending;
            if (File.Exists(FileOf(".run")))
                return ServiceControllerStatus.Running;
            return ServiceControllerStatus.StartPending;
        }

        static bool IsAlive(int pid)
        {
            try
            {
                // Field 3 of /proc/<pid>/stat is the state; Z is a process that has ended.
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                return stat.Substring(stat.LastIndexOf(')') + 2, 1) != "Z";
            }
            catch (IOException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Base of a service process: Run calls OnStart, reports Running, waits for Stop and calls OnStop.
    /// </summary>
    public class ServiceBase
    {
        public string ServiceName { get; set; }

        protected virtual void OnStart(string[] args) { }

        protected virtual void OnStop() { }

        public static void Run(ServiceBase service)
        {
            string name = Environment.GetEnvironmentVariable("SERVICE_NAME") ?? service.ServiceName;
            string run = Path.Combine(ServiceController.ServiceFolder, name + ".run");
            string stop = Path.Combine(ServiceController.ServiceFolder, name + ".stop");
            service.OnStart(Environment.GetCommandLineArgs().Skip(1).ToArray());
            File.WriteAllText(run, Process.GetCurrentProcess().Id.ToString());
            while (!File.Exists(stop))
                Thread.Sleep(200);
            service.OnStop();
            File.Delete(run);
        }
    }
}
