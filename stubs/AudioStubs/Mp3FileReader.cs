// Stands for NAudio's Mp3FileReader (whose Windows ACM MP3 decoder is not available here): an
// NAudio Mp3FileReaderBase whose frame decompressor hands every frame on to NLayer's
// MpegFrameDecoder and gives 16-bit PCM.
using System;
using NLayer;

namespace NAudio.Wave
{
    public class Mp3FileReader : Mp3FileReaderBase
    {
        public Mp3FileReader(string mp3FileName)
            : base(mp3FileName, format => new NLayerFrameDecompressor(format))
        {
        }

        private class NLayerFrameDecompressor : IMp3FrameDecompressor
        {
            private readonly MpegFrameDecoder decoder = new MpegFrameDecoder();
            private readonly float[] samples = new float[1152 * 2];

            public NLayerFrameDecompressor(WaveFormat mp3Format)
            {
                OutputFormat = new WaveFormat(mp3Format.SampleRate, 16, mp3Format.Channels);
            }

            public WaveFormat OutputFormat { get; }

            public int DecompressFrame(Mp3Frame frame, byte[] dest, int destOffset)
            {
                int count = decoder.DecodeFrame(new FrameReader(frame), samples, 0);
                for (int i = 0; i < count; i++)
                {
                    int value = (int)Math.Round(samples[i] * 32767f);
                    short s = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, value));
                    dest[destOffset++] = (byte)s;
                    dest[destOffset++] = (byte)(s >> 8);
                }
                return count * 2;
            }

            public void Reset()
            {
                decoder.Reset();
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// NAudio's parsed frame as NLayer sees a frame: header values and a bit reader over the
        /// bytes after the header (and its CRC).
        /// </summary>
        private class FrameReader : IMpegFrame
        {
            private readonly Mp3Frame frame;
            private int bitPosition;

            public FrameReader(Mp3Frame frame)
            {
                this.frame = frame;
                Reset();
            }

            public int SampleRate => frame.SampleRate;
            public int SampleRateIndex => (frame.RawData[2] >> 2) & 3;
            public int FrameLength => frame.FrameLength;
            public int BitRate => frame.BitRate;
            public NLayer.MpegVersion Version =>
                frame.MpegVersion == MpegVersion.Version1 ? NLayer.MpegVersion.Version1 :
                frame.MpegVersion == MpegVersion.Version2 ? NLayer.MpegVersion.Version2 : NLayer.MpegVersion.Version25;
            public NLayer.MpegLayer Layer =>
                frame.MpegLayer == MpegLayer.Layer1 ? NLayer.MpegLayer.LayerI :
                frame.MpegLayer == MpegLayer.Layer2 ? NLayer.MpegLayer.LayerII : NLayer.MpegLayer.LayerIII;
            public MpegChannelMode ChannelMode => (MpegChannelMode)(int)frame.ChannelMode;
            public int ChannelModeExtension => frame.ChannelExtension;
            public int SampleCount => frame.SampleCount;
            public int BitRateIndex => frame.BitRateIndex;
            public bool IsCopyrighted => frame.Copyright;
            public bool HasCrc => frame.CrcPresent;
            public bool IsCorrupted => false;

            public void Reset()
            {
                bitPosition = (frame.CrcPresent ? 6 : 4) * 8;
            }

            public int ReadBits(int bitCount)
            {
                var data = frame.RawData;
                int value = 0;
                for (int i = 0; i < bitCount; i++, bitPosition++)
                {
                    int index = bitPosition >> 3;
                    int bit = index < data.Length ? (data[index] >> (7 - (bitPosition & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                }
                return value;
            }
        }
    }
}
