// Stands for NAudio's WaveFormatConversionStream (the Windows ACM codec manager, which is not
// available here). It does the conversions this code asks for: PCM to 16-bit PCM at another rate
// (NAudio's WdlResampler) and 16-bit PCM to and from Microsoft ADPCM. The source is converted as a
// whole on the first read.
using System;
using System.IO;
using NAudio.Wave.SampleProviders;

namespace NAudio.Wave
{
    public class WaveFormatConversionStream : WaveStream
    {
        private static readonly int[] AdaptationTable = { 230, 230, 230, 230, 307, 409, 512, 614, 768, 614, 512, 409, 307, 230, 230, 230 };

        private readonly WaveStream sourceStream;
        private readonly WaveFormat targetFormat;
        private byte[] converted;
        private long position;

        public WaveFormatConversionStream(WaveFormat targetFormat, WaveStream sourceStream)
        {
            this.sourceStream = sourceStream;
            this.targetFormat = targetFormat;
            var from = sourceStream.WaveFormat;
            bool pcmToPcm = from.Encoding == WaveFormatEncoding.Pcm && targetFormat.Encoding == WaveFormatEncoding.Pcm
                && targetFormat.BitsPerSample == 16 && from.Channels == targetFormat.Channels;
            bool encode = from.Encoding == WaveFormatEncoding.Pcm && from.BitsPerSample == 16 && targetFormat is AdpcmWaveFormat
                && from.SampleRate == targetFormat.SampleRate && from.Channels == 1 && targetFormat.Channels == 1;
            bool decode = from is AdpcmWaveFormat && targetFormat.Encoding == WaveFormatEncoding.Pcm && targetFormat.BitsPerSample == 16
                && from.SampleRate == targetFormat.SampleRate && from.Channels == 1 && targetFormat.Channels == 1;
            // Unsupported pairs throw ArgumentException here, at construction. NAudio's class
            // hands the pair to the ACM codec manager, which accepts whatever its installed codecs
            // support and fails otherwise with MmException.
            if (!pcmToPcm && !encode && !decode)
                throw new ArgumentException(string.Format("No conversion from {0} to {1}", from, targetFormat));
        }

        public override WaveFormat WaveFormat => targetFormat;

        /// <summary>
        /// This converts the whole source to get an exact length. NAudio's class estimates Length
        /// from the source length without converting anything.
        /// </summary>
        public override long Length => Converted.Length;

        public override long Position
        {
            get { return position; }
            set { position = Math.Max(0, Math.Min(value, Length)); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = (int)Math.Min(count, Converted.Length - position);
            Array.Copy(Converted, position, buffer, offset, n);
            position += n;
            return n;
        }

        private byte[] Converted
        {
            get { return converted ?? (converted = Convert()); }
        }

        private byte[] Convert()
        {
            if (sourceStream.WaveFormat is AdpcmWaveFormat adpcmIn)
                return AdpcmDecode(ReadAll(sourceStream), adpcmIn);
            if (targetFormat is AdpcmWaveFormat adpcmOut)
                return AdpcmEncode(ToShorts(ReadAll(sourceStream)), adpcmOut);
            IWaveProvider resampled = new WdlResamplingSampleProvider(sourceStream.ToSampleProvider(), targetFormat.SampleRate).ToWaveProvider16();
            return ReadAll(resampled);
        }

        private static byte[] ReadAll(IWaveProvider provider)
        {
            using (var ms = new MemoryStream())
            {
                var buffer = new byte[16384];
                int n;
                while ((n = provider.Read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, n);
                return ms.ToArray();
            }
        }

        private static short[] ToShorts(byte[] data)
        {
            var samples = new short[data.Length / 2];
            Buffer.BlockCopy(data, 0, samples, 0, samples.Length * 2);
            return samples;
        }

        // Mono Microsoft ADPCM block: predictor index, delta, sample 1, sample 2 (7 bytes), then one
        // nibble per further sample, high nibble first. The last block may be shorter.
        private static byte[] AdpcmEncode(short[] pcm, AdpcmWaveFormat format)
        {
            var coefs = format.Coefficients;
            int perBlock = format.SamplesPerBlock;
            using (var ms = new MemoryStream())
            {
                for (int start = 0; start < pcm.Length; start += perBlock)
                {
                    int count = Math.Max(2, Math.Min(perBlock, pcm.Length - start));
                    var block = new short[count];
                    Array.Copy(pcm, start, block, 0, Math.Min(count, pcm.Length - start));

                    int delta = 16;
                    for (int i = 2; i < Math.Min(count, 6); i++)
                        delta = Math.Max(delta, Math.Abs(block[i] - block[i - 1]) / 2);
                    int best = 0;
                    long bestError = long.MaxValue;
                    byte[] bestNibbles = null;
                    for (int p = 0; p < coefs.Length / 2; p++)
                    {
                        long error;
                        var nibbles = EncodeBlock(block, coefs[2 * p], coefs[2 * p + 1], delta, out error);
                        if (error < bestError)
                        {
                            best = p;
                            bestError = error;
                            bestNibbles = nibbles;
                        }
                    }
                    ms.WriteByte((byte)best);
                    WriteShort(ms, (short)delta);
                    WriteShort(ms, block[1]);
                    WriteShort(ms, block[0]);
                    for (int i = 0; i < bestNibbles.Length; i += 2)
                        ms.WriteByte((byte)((bestNibbles[i] << 4) | (i + 1 < bestNibbles.Length ? bestNibbles[i + 1] : 0)));
                }
                return ms.ToArray();
            }
        }

        private static byte[] EncodeBlock(short[] block, int coef1, int coef2, int delta, out long error)
        {
            var nibbles = new byte[block.Length - 2];
            int sample1 = block[1], sample2 = block[0];
            error = 0;
            for (int i = 2; i < block.Length; i++)
            {
                int predicted = (sample1 * coef1 + sample2 * coef2) >> 8;
                int diff = block[i] - predicted;
                int code = (int)Math.Round(diff / (double)delta);
                code = Math.Max(-8, Math.Min(7, code));
                int value = Clamp(predicted + code * delta);
                error += Math.Abs(block[i] - value);
                nibbles[i - 2] = (byte)(code & 0x0f);
                sample2 = sample1;
                sample1 = value;
                delta = Math.Max(16, AdaptationTable[code & 0x0f] * delta >> 8);
            }
            return nibbles;
        }

        private static byte[] AdpcmDecode(byte[] data, AdpcmWaveFormat format)
        {
            var coefs = format.Coefficients;
            using (var ms = new MemoryStream())
            {
                for (int start = 0; start + 7 <= data.Length; start += format.BlockAlign)
                {
                    int end = Math.Min(data.Length, start + format.BlockAlign);
                    int p = data[start];
                    int coef1 = coefs[2 * p], coef2 = coefs[2 * p + 1];
                    int delta = BitConverter.ToInt16(data, start + 1);
                    int sample1 = BitConverter.ToInt16(data, start + 3);
                    int sample2 = BitConverter.ToInt16(data, start + 5);
                    WriteShort(ms, (short)sample2);
                    WriteShort(ms, (short)sample1);
                    for (int i = start + 7; i < end; i++)
                    {
                        foreach (int nibble in new[] { data[i] >> 4, data[i] & 0x0f })
                        {
                            int code = nibble >= 8 ? nibble - 16 : nibble;
                            int value = Clamp(((sample1 * coef1 + sample2 * coef2) >> 8) + code * delta);
                            WriteShort(ms, (short)value);
                            sample2 = sample1;
                            sample1 = value;
                            delta = Math.Max(16, AdaptationTable[nibble] * delta >> 8);
                        }
                    }
                }
                return ms.ToArray();
            }
        }

        private static int Clamp(int value)
        {
            return Math.Max(short.MinValue, Math.Min(short.MaxValue, value));
        }

        private static void WriteShort(Stream s, short value)
        {
            s.WriteByte((byte)value);
            s.WriteByte((byte)(value >> 8));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                sourceStream.Dispose();
            base.Dispose(disposing);
        }
    }
}
