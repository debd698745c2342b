// Stand-in for the recorder (snpr.exe) the program controls, one service per channel.
//   snpr.exe -install -id=N     adds channel N's service "SnooperPro-N" (command line
//                               "snpr.exe -service -id=N") and, when missing, a default snooper.ini
//   snpr.exe -uninstall -id=N   removes that service
//   snpr.exe -service -id=N     runs channel N as a service: named pipe SnooperProPipe-N takes
//                               "enable", "disable", "setlevel <dB>"; the event service on the
//                               channel's [WCF] PORT (loopback; off when [WCF] ENABLED is false)
//                               speaks the protocol written in
//                               stubs/HostStubs/SnooperWcfClient/SnooperChannel.cs; it reports
//                               license_check 1 while the program's licence file (licenses folder
//                               under the config directory) is there and its ValidTo is today or
//                               later, else 0, to each client that subscribes and every 30 s
//   snpr.exe -id=N              shows channel N's snooper.ini in a small window
// Channel N's snooper.ini is LocalApplicationData/Snooper Multi Channel/config-N/snooper.ini.
// The sound is generated: bursts of a tone (3 s of each 10 s, offset by channel) over low noise,
// 8000 Hz mono.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using IniHandler;

namespace snpr
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string idArg = args.FirstOrDefault(a => a.StartsWith("-id="));
            int id;
            if (idArg == null || !int.TryParse(idArg.Substring(4), out id))
            {
                Console.Error.WriteLine("usage: snpr.exe [-install|-uninstall|-service] -id=N");
                return 1;
            }
            string name = "SnooperPro-" + id;
            string ini = IniPath(id);
            try
            {
                if (args.Contains("-install"))
                {
                    if (!File.Exists(ini))
                    {
                        IniReader cfg = new IniReader(ini);
                        cfg.Write("GENERAL", "DEFAULTDIR", Path.Combine(Path.GetDirectoryName(ini), "recordings"));
                        cfg.Write("GENERAL", "START3", 1);
                        cfg.Write("WCF", "ENABLED", 1);
                        cfg.Write("WCF", "PORT", 9100 + id);
                    }
                    ServiceController.Install(name, "Snooper Professional channel " + id,
                        "\"" + Assembly.GetEntryAssembly().Location + "\" -service -id=" + id);
                }
                else if (args.Contains("-uninstall"))
                    ServiceController.Uninstall(name);
                else if (args.Contains("-service"))
                    ServiceBase.Run(new Recorder(id, ini) { ServiceName = name });
                else
                {
                    Application.EnableVisualStyles();
                    TextBox text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new System.Drawing.Font("Monospace", 9),
                        Text = File.Exists(ini) ? File.ReadAllText(ini).Replace("\r\n", "\n").Replace("\n", "\r\n") : "" };
                    Form form = new Form { Text = "Channel " + id + " configuration - " + ini, Width = 480, Height = 320 };
                    form.Controls.Add(text);
                    form.Shown += (s, e) => text.Select(0, 0);
                    Application.Run(form);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            return 0;
        }

        static string IniPath(int id)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Snooper Multi Channel", "config-" + id);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "snooper.ini");
        }
    }

    class Recorder : ServiceBase
    {
        const int SampleRate = 8000, BlockSamples = 800;

        class Session
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public bool Events, Pcm, Samples;
        }

        readonly int id;
        readonly string ini;
        readonly List<Session> sessions = new List<Session>();
        TcpListener listener;
        volatile bool running;
        bool active, recording;
        int triggerLevel = -30;

        public Recorder(int id, string ini)
        {
            this.id = id;
            this.ini = ini;
        }

        protected override void OnStart(string[] args)
        {
            IniReader cfg = new IniReader(ini);
            active = cfg.ReadInteger("GENERAL", "START3", 1) == 1;
            bool eventService = cfg.ReadBoolean("WCF", "ENABLED", true);
            listener = new TcpListener(IPAddress.Loopback, cfg.ReadInteger("WCF", "PORT", 9100 + id));
            if (eventService)
                listener.Start();
            running = true;
            if (eventService)
                Begin(AcceptLoop);
            Begin(PipeLoop);
            Begin(HeartbeatLoop);
            Begin(LicenseLoop);
            Begin(SoundLoop);
        }

        protected override void OnStop()
        {
            running = false;
            listener.Stop();
            lock (sessions)
                sessions.ForEach(s => s.Tcp.Close());
        }

        static void Begin(ThreadStart loop)
        {
            new Thread(loop) { IsBackground = true }.Start();
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); }
                catch (SocketException) { continue; }
                Session s = new Session { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };
                s.Writer.WriteLine("session\t" + Guid.NewGuid());
                lock (sessions)
                    sessions.Add(s);
                Begin(() => SessionLoop(s));
            }
        }

        void SessionLoop(Session s)
        {
            try
            {
                StreamReader reader = new StreamReader(s.Tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split('\t');
                    string arg = f.Length > 1 ? f[1] : "";
                    if (f[0] == "subscribe" || f[0] == "unsubscribe")
                    {
                        bool on = f[0] == "subscribe";
                        if (arg == "event_info" || arg == "all")
                        {
                            s.Events = on;
                            if (on)
                                lock (sessions)
                                    s.Writer.WriteLine("event\tlicense_check\t" + LicenseCheck());
                        }
                        if (arg == "pcm_data" || arg == "all") s.Pcm = on;
                    }
                    else if (f[0] == "command" && (arg == "pcm on" || arg == "pcm off"))
                        s.Samples = arg == "pcm on";
                }
            }
            catch (IOException) { }
            lock (sessions)
                sessions.Remove(s);
            s.Tcp.Close();
        }

        void Send(string line, bool pcm)
        {
            lock (sessions)
                foreach (Session s in sessions.Where(x => pcm ? x.Pcm : x.Events).ToList())
                {
                    try { s.Writer.WriteLine(line); }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                }
        }

        void SendEvent(string type, params object[] info)
        {
            Send(string.Join("\t", new object[] { "event", type }.Concat(info)), false);
        }

        void PipeLoop()
        {
            while (running)
            {
                using (NamedPipeServerStream pipe = new NamedPipeServerStream("SnooperProPipe-" + id, PipeDirection.In, 1))
                {
                    pipe.WaitForConnection();
                    MemoryStream ms = new MemoryStream();
                    pipe.CopyTo(ms);
                    string msg = Encoding.ASCII.GetString(ms.ToArray()).Trim();
                    int level;
                    lock (this)
                    {
                        if (msg == "enable" || msg == "disable")
                            SetActive(msg == "enable");
                        else if (msg.StartsWith("setlevel ") && int.TryParse(msg.Substring(9), out level))
                            triggerLevel = Math.Max(-96, Math.Min(0, level));
                    }
                }
            }
        }

        void SetActive(bool on)
        {
            if (active == on)
                return;
            active = on;
            if (!on && recording)
            {
                recording = false;
                SendEvent("recstop");
            }
            SendEvent(on ? "enable" : "disable");
        }

        void HeartbeatLoop()
        {
            while (running)
            {
                // active, recording mode (0 sound activated), sound channels (0 mono), sample rate, trigger level
                lock (this)
                    SendEvent("heartbeat", active ? 1 : 0, 0, 0, SampleRate, triggerLevel);
                Thread.Sleep(1000);
            }
        }

        void LicenseLoop()
        {
            while (running)
            {
                SendEvent("license_check", LicenseCheck());
                Thread.Sleep(30000);
            }
        }

        static int LicenseCheck()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Snooper Multi Channel", "licenses", "{1B452CEE-8C48-4C80-8F38-0121D6251645}.xml");
            DateTime validTo;
            try
            {
                return DateTime.TryParse(XElement.Load(file).Element("ValidTo").Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out validTo) && validTo.Date >= DateTime.Today ? 1 : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        void SoundLoop()
        {
            Random random = new Random(id);
            long n = 0;
            DateTime next = DateTime.UtcNow;
            while (running)
            {
                short[] block = new short[BlockSamples];
                double sum = 0;
                for (int i = 0; i < BlockSamples; i++, n++)
                {
                    double t = (double)n / SampleRate;
                    double tone = ((t + 4 * id) % 10) < 3 ? 8000 * Math.Sin(2 * Math.PI * 440 * t) : 0;
                    block[i] = (short)(tone + (random.NextDouble() - 0.5) * 60);
                    sum += (double)block[i] * block[i];
                }
                double rmsValue = Math.Sqrt(sum / BlockSamples) / 32768;
                int rms = rmsValue > 0 ? Math.Max(-96, Math.Min(0, (int)Math.Round(20 * Math.Log10(rmsValue)))) : -96;

                lock (this)
                {
                    if (active && !recording && rms > triggerLevel)
                    {
                        recording = true;
                        SendEvent("recstart");
                    }
                    else if (recording && rms <= triggerLevel)
                    {
                        recording = false;
                        SendEvent("recstop");
                    }
                }

                byte[] bytes = new byte[BlockSamples * 2];
                Buffer.BlockCopy(block, 0, bytes, 0, bytes.Length);
                string b64 = Convert.ToBase64String(bytes);
                lock (sessions)
                    foreach (Session s in sessions.Where(x => x.Pcm).ToList())
                    {
                        try { s.Writer.WriteLine("pcm\t" + rms + (s.Samples ? "\t" + b64 : "")); }
                        catch (IOException) { }
                        catch (ObjectDisposedException) { }
                    }

                next += TimeSpan.FromMilliseconds(1000.0 * BlockSamples / SampleRate);
                TimeSpan wait = next - DateTime.UtcNow;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
            }
        }
    }
}
