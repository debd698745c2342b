// Stands for CUETools.Codecs' AudioPCMConfig and AudioBuffer (the sample format and a block of
// samples passed between readers and writers): samples are kept as int[length, channels] and
// given as little-endian interleaved bytes, whichever form the buffer was made from.
using System;

namespace CUETools.Codecs
{
    public class AudioPCMConfig
    {
        public AudioPCMConfig(int bitsPerSample, int channelCount, int sampleRate)
        {
            BitsPerSample = bitsPerSample;
            ChannelCount = channelCount;
            SampleRate = sampleRate;
        }

        public int BitsPerSample { get; }
        public int ChannelCount { get; }
        public int SampleRate { get; }
        public int BlockAlign => ChannelCount * ((BitsPerSample + 7) / 8);
    }

    public class AudioBuffer
    {
        private int[,] samples;
        private byte[] bytes;

        public AudioBuffer(AudioPCMConfig pcm, int size)
        {
            PCM = pcm;
            samples = new int[size, pcm.ChannelCount];
        }

        public AudioBuffer(AudioPCMConfig pcm, byte[] bytes, int length)
        {
            PCM = pcm;
            this.bytes = bytes;
            Length = length;
        }

        public AudioPCMConfig PCM { get; }

        /// <summary>Number of samples (per channel) the buffer holds.</summary>
        public int Length { get; internal set; }

        public int ByteLength => Length * PCM.BlockAlign;

        public int[,] Samples
        {
            get
            {
                if (samples == null)
                {
                    samples = new int[Length, PCM.ChannelCount];
                    int width = PCM.BlockAlign / PCM.ChannelCount, k = 0;
                    for (int i = 0; i < Length; i++)
                        for (int c = 0; c < PCM.ChannelCount; c++, k += width)
                        {
                            int value = 0;
                            for (int b = width - 1; b >= 0; b--)
                                value = (value << 8) | bytes[k + b];
                            int shift = 32 - 8 * width;
                            samples[i, c] = width == 1 ? value - 128 : (value << shift) >> shift;
                        }
                }
                return samples;
            }
        }

        public byte[] Bytes
        {
            get
            {
                if (samples == null)
                    return bytes;
                if (bytes == null || bytes.Length < ByteLength)
                    bytes = new byte[samples.GetLength(0) * PCM.BlockAlign];
                int width = PCM.BlockAlign / PCM.ChannelCount, k = 0;
                for (int i = 0; i < Length; i++)
                    for (int c = 0; c < PCM.ChannelCount; c++)
                    {
                        int value = width == 1 ? samples[i, c] + 128 : samples[i, c];
                        for (int b = 0; b < width; b++)
                            bytes[k++] = (byte)(value >> (8 * b));
                    }
                return bytes;
            }
        }

        /// <summary>Makes the buffer hold new samples (a reader filling it).</summary>
        internal void Prepare(int length)
        {
            if (samples == null || samples.GetLength(0) < length)
                samples = new int[length, PCM.ChannelCount];
            Length = length;
        }
    }
}
