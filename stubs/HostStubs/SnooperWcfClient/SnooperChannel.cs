// Stand-in for the client of the recorder's event service (SnooperWcfClient: SnooperChannel, its
// Client and InnerChannel). It talks to the recorder stand-in (stubs/snpr) over loopback TCP.
//
// Line protocol (UTF-8, one message per line ending in '\n', fields separated by '\t'):
//   service -> client, on connect:   session<TAB><session id>
//   client -> service:               subscribe<TAB><topic>     topic: event_info | pcm_data
//                                    unsubscribe<TAB><topic>   topic: event_info | pcm_data | all
//                                    command<TAB><text>        e.g. "pcm on", "pcm off"
//   service -> client (event_info):  event<TAB><type>[<TAB><info>...]
//                                    heartbeat: active(1/0), recording mode, sound channels,
//                                    sample rate, trigger level dB; enable; disable; recstart;
//                                    recstop; license_check: 1 (licence valid) / 0, sent on
//                                    subscribe and then at least once a minute
//   service -> client (pcm_data):    pcm<TAB><rms dB -96..0>[<TAB><samples: base64 of 16-bit
//                                    little-endian PCM>]   (samples only after "pcm on")
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SnooperWcfClient
{
    public delegate void SnooperEventHandler(object sender, string eventType, List<string> eventInfo);
    public delegate void SnooperPcmDataEventHandler(object sender, short[] data, int rms);
    public delegate void ErrorEventHandler(object sender, string message);

    public enum CommunicationState { Created, Opening, Opened, Closing, Closed, Faulted }

    public class SnooperChannel
    {
        public object Tag { get; set; }
        public SnooperClient Client { get; }

        public event SnooperEventHandler SnooperEvent;
        public event SnooperPcmDataEventHandler SnooperPcmDataEvent;
        public event ErrorEventHandler Error;

        /// <summary>Connects to the event service on this machine at port; throws when that fails.</summary>
        public SnooperChannel(int port)
        {
            Client = new SnooperClient(this, port);
        }

        internal void OnLine(string line)
        {
            string[] f = line.Split('\t');
            try
            {
                if (f[0] == "event")
                    SnooperEvent?.Invoke(this, f[1], f.Skip(2).ToList());
                else if (f[0] == "pcm")
                {
                    short[] data = null;
                    if (f.Length > 2)
                    {
                        byte[] b = Convert.FromBase64String(f[2]);
                        data = new short[b.Length / 2];
                        Buffer.BlockCopy(b, 0, data, 0, data.Length * 2);
                    }
                    SnooperPcmDataEvent?.Invoke(this, data, Convert.ToInt32(f[1]));
                }
            }
            catch (Exception ex)
            {
                Error?.Invoke(this, "SnooperChannel: " + ex.Message);
            }
        }

        internal void OnError(string message)
        {
            Error?.Invoke(this, message);
        }
    }

    public class SnooperClient
    {
        readonly TcpClient tcp;
        readonly StreamWriter writer;
        readonly SnooperChannel owner;

        public InnerChannel InnerChannel { get; } = new InnerChannel();

        internal SnooperClient(SnooperChannel owner, int port)
        {
            this.owner = owner;
            InnerChannel.State = CommunicationState.Opening;
            tcp = new TcpClient();
            tcp.Connect(IPAddress.Loopback, port);
            NetworkStream stream = tcp.GetStream();
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string first = reader.ReadLine();
            if (first == null || !first.StartsWith("session\t"))
                throw new IOException("No session from event service at port " + port);
            InnerChannel.SessionId = first.Substring(8);
            InnerChannel.State = CommunicationState.Opened;
            new Thread(() => ReadLoop(reader)) { IsBackground = true, Name = "SnooperChannel " + port }.Start();
        }

        void ReadLoop(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    owner.OnLine(line);
            }
            catch (Exception ex)
            {
                if (InnerChannel.State == CommunicationState.Opened)
                    owner.OnError("SnooperChannel: " + ex.Message);
            }
            if (InnerChannel.State == CommunicationState.Opened)
            {
                InnerChannel.State = CommunicationState.Faulted;
                InnerChannel.RaiseFaulted();
            }
        }

        void Send(string verb, string text)
        {
            if (InnerChannel.State != CommunicationState.Opened)
                throw new InvalidOperationException("The communication object cannot be used, it is in the " + InnerChannel.State + " state.");
            lock (writer)
                writer.WriteLine(verb + "\t" + text);
        }

        public void Subscribe(string topic) { Send("subscribe", topic); }
        public void UnSubscribe(string topic) { Send("unsubscribe", topic); }
        public void Command(string command) { Send("command", command); }

        public void Close()
        {
            if (InnerChannel.State == CommunicationState.Closed)
                return;
            InnerChannel.State = CommunicationState.Closing;
            tcp.Close();
            InnerChannel.State = CommunicationState.Closed;
            InnerChannel.RaiseClosed();
        }
    }

    public class InnerChannel
    {
        public event EventHandler Faulted;
        public event EventHandler Closed;
        public CommunicationState State { get; internal set; }
        public string SessionId { get; internal set; }

        internal void RaiseFaulted() { Faulted?.Invoke(this, EventArgs.Empty); }
        internal void RaiseClosed() { Closed?.Invoke(this, EventArgs.Empty); }
    }
}
