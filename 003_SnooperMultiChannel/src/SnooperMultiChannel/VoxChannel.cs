using System;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using NLog;

namespace SnooperMultiChannel
{
    public delegate void ServiceStatusChangedEventHandler(object sender);

    /// <summary>
    /// One recorder channel: its service, its port and its connection to the recorder's event
    /// service. Once a handler is added, the service is watched and ServiceStatusChanged is raised
    /// on a pool thread with the first status and then on each change.
    /// </summary>
    class VoxChannel : IDisposable
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private const int MonitorInterval = 500;
        private Timer monitor;
        private readonly object checkLock = new object();
        private ServiceControllerStatus? lastStatus;
        private ServiceStatusChangedEventHandler serviceStatusChanged;

        public ServiceController Service { get; private set; }
        public int ChannelNumber { get; private set; }
        public SnooperWcfClient.SnooperChannel Channel { get; set; }
        public int SampleRate { get; set; }
        public int SoundChannels { get; set; }
        public bool Active { get; set; }

        public VoxChannel(ServiceController service)
        {
            Service = service;
            ChannelNumber = GetChannelFromService(service);
        }

        /// <summary>
        /// The port of the recorder's event service, [WCF] PORT in the channel's snooper.ini.
        /// </summary>
        public int WcfPort
        {
            get { return AppSettings.SnooperSettings.IniFile(ChannelNumber, "snooper.ini").ReadInteger("WCF", "PORT", 0); }
        }

        public event ServiceStatusChangedEventHandler ServiceStatusChanged
        {
            add
            {
                lock (this)
                {
                    serviceStatusChanged += value;
                    if (monitor == null)
                        monitor = new Timer(CheckStatus, null, 0, MonitorInterval);
                }
            }
            remove
            {
                lock (this)
                    serviceStatusChanged -= value;
            }
        }

        private void CheckStatus(object state)
        {
            // The timer may fire again while a slow handler runs; one check at a time.
            if (!Monitor.TryEnter(checkLock))
                return;
            try
            {
                Service.Refresh();
                ServiceControllerStatus status = Service.Status;
                if (status != lastStatus)
                {
                    lastStatus = status;
                    serviceStatusChanged?.Invoke(this);
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Service status of channel " + ChannelNumber);
            }
            finally
            {
                Monitor.Exit(checkLock);
            }
        }

        public void StopMonitoring()
        {
            lock (this)
            {
                if (monitor != null)
                    monitor.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Connects to the recorder's event service on this machine; Channel stays null when that
        /// fails.
        /// </summary>
        public void CreateChannel()
        {
            try
            {
                SnooperWcfClient.SnooperChannel channel = new SnooperWcfClient.SnooperChannel(WcfPort);
                channel.Tag = ChannelNumber;
                Channel = channel;
            }
            catch (Exception ex)
            {
                logger.Debug("Channel " + ChannelNumber + ": no connection to port " + WcfPort + ", " + ex.Message);
                Channel = null;
            }
        }

        public void Dispose()
        {
            StopMonitoring();
            Service.Dispose();
        }

        /// <summary>
        /// The channel number in the service name, e.g. 3 for "SnooperPro-3"; 0 when there is none.
        /// </summary>
        public static int GetChannelFromService(ServiceController service)
        {
            Match m = Regex.Match(service.ServiceName, @"(\d+)\D*$");
            return m.Success ? Convert.ToInt32(m.Groups[1].Value) : 0;
        }
    }
}
