// Stands for CUETools.Codecs.FLAKE's FlakeReader, FlakeWriter and FlakeWriterSettings (a FLAC
// decoder and encoder): they hand the work to libFLAC (libFLAC.so.12, Debian package libflac12)
// through P/Invoke. Files only (the Stream argument must be null); no seek table is written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace CUETools.Codecs.FLAKE
{
    internal static class LibFlac
    {
        private const string Lib = "libFLAC.so.12";

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WriteCallback(IntPtr decoder, IntPtr frame, IntPtr buffer, IntPtr clientData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void MetadataCallback(IntPtr decoder, IntPtr metadata, IntPtr clientData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ErrorCallback(IntPtr decoder, int status, IntPtr clientData);

        [DllImport(Lib)] public static extern IntPtr FLAC__stream_decoder_new();
        [DllImport(Lib)] public static extern int FLAC__stream_decoder_init_file(IntPtr decoder, string filename, WriteCallback write, MetadataCallback metadata, ErrorCallback error, IntPtr clientData);
        [DllImport(Lib)] public static extern bool FLAC__stream_decoder_process_until_end_of_metadata(IntPtr decoder);
        [DllImport(Lib)] public static extern bool FLAC__stream_decoder_process_single(IntPtr decoder);
        [DllImport(Lib)] public static extern int FLAC__stream_decoder_get_state(IntPtr decoder);
        [DllImport(Lib)] public static extern bool FLAC__stream_decoder_finish(IntPtr decoder);
        [DllImport(Lib)] public static extern void FLAC__stream_decoder_delete(IntPtr decoder);

        [DllImport(Lib)] public static extern IntPtr FLAC__stream_encoder_new();
        [DllImport(Lib)] public static extern bool FLAC__stream_encoder_set_channels(IntPtr encoder, uint value);
        [DllImport(Lib)] public static extern bool FLAC__stream_encoder_set_bits_per_sample(IntPtr encoder, uint value);
        [DllImport(Lib)] public static extern bool FLAC__stream_encoder_set_sample_rate(IntPtr encoder, uint value);
        [DllImport(Lib)] public static extern bool FLAC__stream_encoder_set_compression_level(IntPtr encoder, uint value);
        [DllImport(Lib)] public static extern bool FLAC__stream_encoder_set_metadata(IntPtr encoder, IntPtr[] metadata, uint count);
        [DllImport(Lib)] public static extern int FLAC__stream_encoder_init_file(IntPtr encoder, string filename, IntPtr progress, IntPtr clientData);
        [DllImport(Lib)] public static extern bool FLAC__stream_encoder_process_interleaved(IntPtr encoder, int[] buffer, uint samples);
        [DllImport(Lib)] public static extern bool FLAC__stream_encoder_finish(IntPtr encoder);
        [DllImport(Lib)] public static extern void FLAC__stream_encoder_delete(IntPtr encoder);
        [DllImport(Lib)] public static extern IntPtr FLAC__metadata_object_new(int type);
        [DllImport(Lib)] public static extern void FLAC__metadata_object_delete(IntPtr obj);

        public const int DecoderEndOfStream = 4, MetadataStreamInfo = 0, MetadataPadding = 1;
    }

    public class FlakeReader
    {
        private IntPtr decoder;
        private readonly LibFlac.WriteCallback writeCallback;
        private readonly LibFlac.MetadataCallback metadataCallback;
        private readonly LibFlac.ErrorCallback errorCallback;
        private readonly Queue<int[,]> frames = new Queue<int[,]>();
        private int frameOffset;
        private int queued;
        private int errorStatus = -1;

        public FlakeReader(string path, Stream IO)
        {
            if (IO != null)
                throw new NotSupportedException("Only files can be read");
            writeCallback = OnWrite;
            metadataCallback = OnMetadata;
            errorCallback = (d, status, c) => errorStatus = status;
            decoder = LibFlac.FLAC__stream_decoder_new();
            if (LibFlac.FLAC__stream_decoder_init_file(decoder, path, writeCallback, metadataCallback, errorCallback, IntPtr.Zero) != 0
                || !LibFlac.FLAC__stream_decoder_process_until_end_of_metadata(decoder) || PCM == null)
            {
                Close();
                throw new IOException("Cannot read FLAC file " + path);
            }
        }

        public AudioPCMConfig PCM { get; private set; }

        /// <summary>Samples per channel in the stream.</summary>
        public long Length { get; private set; }

        /// <summary>Fills buff with up to maxLength samples; returns how many, 0 at the end.</summary>
        public int Read(AudioBuffer buff, int maxLength)
        {
            while (queued < maxLength && LibFlac.FLAC__stream_decoder_get_state(decoder) < LibFlac.DecoderEndOfStream)
            {
                if (!LibFlac.FLAC__stream_decoder_process_single(decoder))
                    break;
            }
            if (errorStatus >= 0)
                throw new IOException("FLAC decoding error " + errorStatus);
            int count = Math.Min(queued, maxLength);
            buff.Prepare(count);
            var samples = buff.Samples;
            for (int i = 0; i < count; i++, frameOffset++)
            {
                var frame = frames.Peek();
                if (frameOffset == frame.GetLength(0))
                {
                    frames.Dequeue();
                    frame = frames.Peek();
                    frameOffset = 0;
                }
                for (int c = 0; c < PCM.ChannelCount; c++)
                    samples[i, c] = frame[frameOffset, c];
            }
            queued -= count;
            return count;
        }

        public void Close()
        {
            if (decoder != IntPtr.Zero)
            {
                LibFlac.FLAC__stream_decoder_finish(decoder);
                LibFlac.FLAC__stream_decoder_delete(decoder);
                decoder = IntPtr.Zero;
            }
        }

        // FLAC__StreamMetadata: type, is_last, length, then (8-aligned) the STREAMINFO fields
        // min/max blocksize, min/max framesize, sample_rate, channels, bits_per_sample, total_samples.
        private void OnMetadata(IntPtr d, IntPtr metadata, IntPtr c)
        {
            if (Marshal.ReadInt32(metadata) != LibFlac.MetadataStreamInfo)
                return;
            PCM = new AudioPCMConfig(Marshal.ReadInt32(metadata, 40), Marshal.ReadInt32(metadata, 36), Marshal.ReadInt32(metadata, 32));
            Length = Marshal.ReadInt64(metadata, 48);
        }

        // FLAC__Frame begins with its header's blocksize; buffer holds one int32 array per channel.
        private int OnWrite(IntPtr d, IntPtr frame, IntPtr buffer, IntPtr c)
        {
            int blocksize = Marshal.ReadInt32(frame);
            int channels = PCM.ChannelCount;
            var block = new int[blocksize, channels];
            var channel = new int[blocksize];
            for (int ch = 0; ch < channels; ch++)
            {
                Marshal.Copy(Marshal.ReadIntPtr(buffer, ch * IntPtr.Size), channel, 0, blocksize);
                for (int i = 0; i < blocksize; i++)
                    block[i, ch] = channel[i];
            }
            frames.Enqueue(block);
            queued += blocksize;
            return 0;
        }
    }

    public class FlakeWriterSettings
    {
        public AudioPCMConfig PCM { get; set; }

        /// <summary>Compression level "0" to "8".</summary>
        public string EncoderMode { get; set; } = "5";

        /// <summary>Bytes of PADDING block written after STREAMINFO.</summary>
        public int Padding { get; set; } = 8192;
    }

    public class FlakeWriter
    {
        private readonly string path;
        private IntPtr encoder;
        private IntPtr padding;

        public FlakeWriter(string path, Stream IO, FlakeWriterSettings settings)
        {
            if (IO != null)
                throw new NotSupportedException("Only files can be written");
            this.path = path;
            Settings = settings;
        }

        public FlakeWriterSettings Settings { get; }

        public bool DoSeekTable { get; set; }

        public void Write(AudioBuffer buff)
        {
            if (encoder == IntPtr.Zero)
                Start();
            var pcm = Settings.PCM;
            var samples = buff.Samples;
            var interleaved = new int[buff.Length * pcm.ChannelCount];
            for (int i = 0, k = 0; i < buff.Length; i++)
                for (int c = 0; c < pcm.ChannelCount; c++)
                    interleaved[k++] = samples[i, c];
            if (!LibFlac.FLAC__stream_encoder_process_interleaved(encoder, interleaved, (uint)buff.Length))
                throw new IOException("FLAC encoding failed");
        }

        public void Close()
        {
            if (encoder == IntPtr.Zero)
                Start();
            LibFlac.FLAC__stream_encoder_finish(encoder);
            LibFlac.FLAC__stream_encoder_delete(encoder);
            LibFlac.FLAC__metadata_object_delete(padding);
        }

        // Settings may change after construction, so the encoder is set up at the first write.
        private void Start()
        {
            var pcm = Settings.PCM;
            encoder = LibFlac.FLAC__stream_encoder_new();
            LibFlac.FLAC__stream_encoder_set_channels(encoder, (uint)pcm.ChannelCount);
            LibFlac.FLAC__stream_encoder_set_bits_per_sample(encoder, (uint)pcm.BitsPerSample);
            LibFlac.FLAC__stream_encoder_set_sample_rate(encoder, (uint)pcm.SampleRate);
            LibFlac.FLAC__stream_encoder_set_compression_level(encoder, uint.Parse(Settings.EncoderMode));
            padding = LibFlac.FLAC__metadata_object_new(LibFlac.MetadataPadding);
            Marshal.WriteInt32(padding, 8, Settings.Padding);
            LibFlac.FLAC__stream_encoder_set_metadata(encoder, new[] { padding }, 1);
            if (LibFlac.FLAC__stream_encoder_init_file(encoder, path, IntPtr.Zero, IntPtr.Zero) != 0)
                throw new IOException("Cannot write FLAC file " + path);
        }
    }
}
