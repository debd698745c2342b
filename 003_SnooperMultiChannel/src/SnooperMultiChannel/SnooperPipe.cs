/*
 * Sends a text message to a local named pipe whose name ends with the channel number.
 */
using System;
using System.IO.Pipes;
using System.Text;
using NLog;

namespace SnooperMultiChannel
{
    static class SnooperPipe
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        public static void SendMessageToPipe(String msg, Int32 channel)
        {
            try
            {
                var pipeClient = new NamedPipeClientStream(".", "SnooperProPipe-"+ channel, PipeDirection.Out);
                // Waits up to 2000 ms for the server. A timeout throws, and the exception goes to
                // the catch below.
                pipeClient.Connect(2000);
                byte[] _buffer = Encoding.ASCII.GetBytes(msg);
                pipeClient.Write(_buffer, 0, _buffer.Length);
                pipeClient.Close();
            }
            catch(Exception exe)
            {
                // Any failure is only logged, so the caller gets no sign that sending failed.
                logger.Debug(exe);
            }
        }
    }
}
