// Stands for NAudio.Lame's LameMP3FileWriter: a write-only stream that takes 16-bit PCM and hands
// it to the LAME encoder (libmp3lame.so.0, Debian package libmp3lame0) through P/Invoke, writing
// constant-bitrate MP3 frames to a file or a stream. Dispose flushes the encoder.
using System;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;

namespace NAudio.Lame
{
    public class LameMP3FileWriter : Stream
    {
        private const string Lib = "libmp3lame.so.0";

        [DllImport(Lib)] private static extern IntPtr lame_init();
        [DllImport(Lib)] private static extern int lame_set_in_samplerate(IntPtr gfp, int rate);
        [DllImport(Lib)] private static extern int lame_set_num_channels(IntPtr gfp, int channels);
        [DllImport(Lib)] private static extern int lame_set_brate(IntPtr gfp, int kbps);
        [DllImport(Lib)] private static extern int lame_set_mode(IntPtr gfp, int mode);
        [DllImport(Lib)] private static extern int lame_set_bWriteVbrTag(IntPtr gfp, int write);
        [DllImport(Lib)] private static extern int lame_init_params(IntPtr gfp);
        [DllImport(Lib)] private static extern int lame_encode_buffer(IntPtr gfp, short[] left, short[] right, int samples, byte[] mp3buf, int size);
        [DllImport(Lib)] private static extern int lame_encode_buffer_interleaved(IntPtr gfp, short[] pcm, int samples, byte[] mp3buf, int size);
        [DllImport(Lib)] private static extern int lame_encode_flush(IntPtr gfp, byte[] mp3buf, int size);
        [DllImport(Lib)] private static extern int lame_close(IntPtr gfp);

        private const int JointStereo = 1, Mono = 3;

        private readonly Stream output;
        private readonly bool ownOutput;
        private readonly int channels;
        private IntPtr gfp;
        private readonly byte[] pending = new byte[4];
        private int pendingCount;

        public LameMP3FileWriter(string outFileName, WaveFormat format, int bitRate)
            : this(File.Create(outFileName), format, bitRate, true)
        {
        }

        public LameMP3FileWriter(Stream outStream, WaveFormat format, int bitRate)
            : this(outStream, format, bitRate, false)
        {
        }

        private LameMP3FileWriter(Stream outStream, WaveFormat format, int bitRate, bool ownStream)
        {
            // Only 16-bit PCM passes this check; NAudio.Lame's writer also takes 32-bit IEEE float
            // input.
            if (format.Encoding != WaveFormatEncoding.Pcm || format.BitsPerSample != 16 || format.Channels > 2)
                throw new ArgumentException("Only 16-bit mono or stereo PCM can be encoded", nameof(format));
            output = outStream;
            ownOutput = ownStream;
            channels = format.Channels;
            gfp = lame_init();
            lame_set_in_samplerate(gfp, format.SampleRate);
            lame_set_num_channels(gfp, channels);
            lame_set_brate(gfp, bitRate);
            lame_set_mode(gfp, channels == 1 ? Mono : JointStereo);
            lame_set_bWriteVbrTag(gfp, 0);
            if (lame_init_params(gfp) < 0)
            {
                lame_close(gfp);
                gfp = IntPtr.Zero;
                throw new ArgumentException("LAME cannot encode this format at " + bitRate + " kbit/s");
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            int blockAlign = 2 * channels;
            // keep bytes of an incomplete sample frame for the next write
            var data = new byte[pendingCount + count];
            Array.Copy(pending, data, pendingCount);
            Array.Copy(buffer, offset, data, pendingCount, count);
            int frames = data.Length / blockAlign;
            pendingCount = data.Length - frames * blockAlign;
            Array.Copy(data, frames * blockAlign, pending, 0, pendingCount);
            if (frames == 0)
                return;

            var pcm = new short[frames * channels];
            Buffer.BlockCopy(data, 0, pcm, 0, pcm.Length * 2);
            var mp3 = new byte[frames * 5 / 4 + 7200];
            int n = channels == 1
                ? lame_encode_buffer(gfp, pcm, pcm, frames, mp3, mp3.Length)
                : lame_encode_buffer_interleaved(gfp, pcm, frames, mp3, mp3.Length);
            if (n < 0)
                throw new IOException("LAME encoding failed: " + n);
            output.Write(mp3, 0, n);
        }

        public override void Flush()
        {
            output.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (gfp != IntPtr.Zero)
            {
                var mp3 = new byte[7200];
                int n = lame_encode_flush(gfp, mp3, mp3.Length);
                lame_close(gfp);
                gfp = IntPtr.Zero;
                if (n > 0)
                    output.Write(mp3, 0, n);
                output.Flush();
                if (ownOutput)
                    output.Dispose();
            }
            base.Dispose(disposing);
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
