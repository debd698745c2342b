using System.IO;
using NAudio.Wave;

namespace AudioTools
{
    /// <summary>
    /// A codec pairing a PCM format with an encoded format; Encode and Decode convert whole blocks
    /// of bytes through the ACM conversion stream.
    /// </summary>
    internal abstract class AcmChatCodec
    {
        private readonly WaveFormat pcmFormat;
        private readonly WaveFormat encodedFormat;

        protected AcmChatCodec(WaveFormat pcmFormat, WaveFormat encodedFormat)
        {
            this.pcmFormat = pcmFormat;
            this.encodedFormat = encodedFormat;
        }

        public abstract string Name { get; }

        public byte[] Encode(byte[] data, int offset, int length)
        {
            return Convert(data, offset, length, pcmFormat, encodedFormat);
        }

        public byte[] Decode(byte[] data, int offset, int length)
        {
            return Convert(data, offset, length, encodedFormat, pcmFormat);
        }

        /// <summary>
        /// Each call builds and disposes its own streams, so no conversion state carries over
        /// between blocks.
        /// </summary>
        private static byte[] Convert(byte[] data, int offset, int length, WaveFormat from, WaveFormat to)
        {
            using (var source = new RawSourceWaveStream(new MemoryStream(data, offset, length), from))
            using (var conversion = new WaveFormatConversionStream(to, source))
            using (var output = new MemoryStream())
            {
                // This reads the conversion to its end, so the whole input slice is converted in a
                // single call.
                conversion.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
