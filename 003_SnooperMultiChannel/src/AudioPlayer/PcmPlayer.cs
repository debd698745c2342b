/*
 * Plays raw 16-bit PCM pushed in by the caller: the constructor fixes the format and wires a
 * buffered provider into a WaveOut device, Play starts output, AddSamples queues bytes, and
 * Dispose releases the device, after which Play and Stop would hit a null field.
 */
using System;
using NAudio.Wave;
using NLog;

namespace AudioPlayer
{
    class PcmPlayer : IDisposable
    {
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public int Tag { get; set; }

        BufferedWaveProvider bufferedWaveProvider;
        WaveOut waveout;
        public void Dispose()
        {
            if (waveout != null)
            {
                waveout.Dispose();
                waveout = null;
            }
        }

        public PcmPlayer(int sampleRate, int channels)
        {
            logger.Debug("PcmPlayer created");
            WaveFormat fmt = new WaveFormat(sampleRate, 16, channels);
            bufferedWaveProvider = new BufferedWaveProvider(fmt);
            // When the buffer is full, added bytes are dropped instead of throwing, so a caller
            // feeding faster than playback loses audio rather than failing.
            bufferedWaveProvider.DiscardOnBufferOverflow = true;
            waveout = new WaveOut();
            waveout.NumberOfBuffers = 100;
            waveout.Init(bufferedWaveProvider);
        }

        public void Play()
        {
            logger.Debug("PcmPlayer playing");
            waveout.Play();
        }

        public void Stop()
        {
            waveout.Stop();
            logger.Debug("PcmPlayer stopped");
        }

        public void AddSamples(Byte[] array)
        {
            // The bytes must already be in the constructor's sample rate, bit depth and channel
            // layout; nothing is converted.
            bufferedWaveProvider.AddSamples(array, 0, array.Length);
        }
    }
}
