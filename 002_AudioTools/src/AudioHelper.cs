/*
 * Decodes MP3, WAV and FLAC files, chosen by lower-cased extension, into one array of interleaved
 * 16-bit samples. An instance edits that array, in place or by replacing it, and Save writes it
 * back to Filename in the same format. The constructor fills PcmData, Channels, SampleRate and the
 * format flags that Save and GetSampleRate branch on. GetSampleRate rereads the MP3 or WAV header
 * from Filename, so that file must still exist while trimming. Static helpers read format headers,
 * convert between bytes and shorts in little-endian order, encode with LAME or the FLAC writer,
 * gzip sample arrays and pass speech through a shared ADPCM codec.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Media;
using System.Threading;
using CUETools.Codecs;
using CUETools.Codecs.FLAKE;
using NAudio.Lame;
using NAudio.MediaFoundation;
using NAudio.Wave;

namespace AudioTools
{
    public class AudioHelper
    {
        public short[] PcmData { get; set; }
        public bool IsMp3 { get; set; }
        public bool IsFlac { get; set; }

        public string Filename { get; set; }
        public bool IsMono { get; set; }

        public int SampleRate { get; set; }
        public int Channels { get; set; }

        public AudioHelper(string filename)
        {
            Filename = filename;

            int channels, sampleRate, bitrate;
            // For an extension other than .mp3, .wav or .flac this returns null and leaves
            // channels and sampleRate at -1, so PcmData is null.
            PcmData = GetPcmDataFromSoundFile(filename, out sampleRate, out channels, out bitrate);
            Channels = channels;
            IsMono = channels == 1;
            SampleRate = sampleRate;

            // Only .mp3 and .flac set a flag. A .wav file or any other extension leaves both flags
            // false, and Save and GetSampleRate treat that as WAV.
            if (Path.GetExtension(filename).ToLower() == ".mp3")
            {
                IsMp3 = true;
            }
            else
            {
                if (Path.GetExtension(filename).ToLower() == ".wav")
                {
                    IsMp3 = false;
                }
                else
                {
                    if (Path.GetExtension(filename).ToLower() == ".flac")
                    {
                        IsFlac = true;
                    }
                }
            }
        }


        /// <summary>
        /// Joins MP3 files by copying their frames byte for byte, with no decoding or re-encoding.
        /// </summary>
        public static void Combine(string[] inputFiles, Stream output)
        {
            foreach (string inputFile in inputFiles)
            {
                using (Mp3FileReader reader = new Mp3FileReader(inputFile))
                {
                    // Position stays 0 only while nothing has been written, so once any tag or
                    // frame is out, later files' ID3v2 tags are dropped. Reading Position needs a
                    // seekable stream.
                    if (output.Position == 0 && reader.Id3v2Tag != null)
                    {
                        output.Write(reader.Id3v2Tag.RawData, 0, reader.Id3v2Tag.RawData.Length);
                    }
                    Mp3Frame frame;
                    // ReadNextFrame returns null at the end of the input, which ends the copy for
                    // that file.
                    while ((frame = reader.ReadNextFrame()) != null)
                    {
                        output.Write(frame.RawData, 0, frame.RawData.Length);
                    }
                }
            }
        }


        /// <summary>
        /// Fills the out values from the format header, then decodes the whole file. Bitrate stays
        /// -1 for WAV and FLAC, and an unrecognized extension returns null with all three values at
        /// -1.
        /// </summary>
        public static short[] GetPcmDataFromSoundFile(string filename, out int sampleRate, out int channels, out int bitrate)
        {
            sampleRate = -1;
            channels = -1;
            bitrate = -1;

            // is it mp3-file?
            if (Path.GetExtension(filename).ToLower() == ".mp3")
            {
                var info = AudioHelper.MP3Info(filename);
                channels = info.Channels;
                sampleRate = info.Samplerate;
                bitrate = info.MP3BitRate;
                return AudioHelper.MP3FileToPcm(filename);
            }

            // is it wav-file?
            if (Path.GetExtension(filename).ToLower() == ".wav")
            {
                var info = AudioHelper.WavInfo(filename);
                channels = info.Channels;
                sampleRate = info.Samplerate;

                // Only 8- and 16-bit WAV data is decoded; any other bit depth throws
                // FormatException.
                return WavFileToPcm(filename, info.BitsPerSample);
            }

            // is it flac-file?
            if (Path.GetExtension(filename).ToLower() == ".flac")
            {
                // The FLAC file is opened once here for its format and again inside FlacFileToPcm
                // for the samples.
                FlakeReader reader = new FlakeReader(filename, null);
                try
                {
                    channels = reader.PCM.ChannelCount;
                    sampleRate = reader.PCM.SampleRate;
                }
                finally
                {
                    reader.Close();
                }

                return AudioHelper.FlacFileToPcm(filename);
            }

            return null;
        }


        /// <summary>
        /// reader.Length counts samples per channel, so dividing by the rate gives seconds: 441000
        /// samples at 44100 Hz return 10. An error while reading Length or the rate returns 0, but
        /// a failure in the constructor reaches the caller.
        /// </summary>
        public static long GetFlacFileDuration(string filename)
        {

            FlakeReader reader = new FlakeReader(filename, null);
            try
            {
                return (int)(Math.Round(reader.Length / (double)reader.PCM.SampleRate));
            }
            catch
            {
                return 0;
            }
            finally
            {
                reader.Close();
            }
        }


        /// <summary>
        /// Reads only format headers and no sample data. MP3 leaves bitsPerSample at -1, WAV and
        /// FLAC leave bitrate at -1, and any other extension leaves every value at -1.
        /// </summary>
        public static void GetAudioInfo(string filename, out int sampleRate, out int channels, out int bitrate, out int bitsPerSample)
        {
            sampleRate = -1;
            channels = -1;
            bitrate = -1;
            bitsPerSample = -1;

            // is it mp3-file?
            if (Path.GetExtension(filename).ToLower() == ".mp3")
            {
                var info = AudioHelper.MP3Info(filename);
                channels = info.Channels;
                sampleRate = info.Samplerate;
                bitrate = info.MP3BitRate;
                return;
            }

            // is it wav-file?
            if (Path.GetExtension(filename).ToLower() == ".wav")
            {
                var info = AudioHelper.WavInfo(filename);
                channels = info.Channels;
                sampleRate = info.Samplerate;
                bitsPerSample = info.BitsPerSample;
                return;
            }

            // is it flac-file?
            if (Path.GetExtension(filename).ToLower() == ".flac")
            {
                FlakeReader reader = new FlakeReader(filename, null);
                try
                {
                    channels = reader.PCM.ChannelCount;
                    sampleRate = reader.PCM.SampleRate;
                    bitsPerSample = reader.PCM.BitsPerSample;
                }
                finally
                {
                    reader.Close();
                }
            }
        }


        /// <summary>
        /// Pairs bytes little-endian, low byte first: {0x34, 0x12, 0x05} gives {0x1234, 0x0005}. An
        /// odd trailing byte becomes a sample of its own in the range 0 to 255, and an empty array
        /// gives an empty result.
        /// </summary>
        internal static short[] GetShortFromBytes(byte[] data)
        {
            int sampleCount = data.Length / 2;
            if (data.Length % 2 != 0)
            {
                sampleCount++;
            }
            short[] samples = new short[sampleCount];
            int count = 0;
            int i = 0;
            while (count < sampleCount)
            {
                if (i + 1 < data.Length)
                {
                    // The int is cast to short, so {0xFF, 0xFF} becomes -1.
                    samples[count++] = (short)((data[i + 1] << 8) | data[i]);
                }
                else
                {
                    samples[count++] = data[i];
                }
                i += 2;
            }
            return samples;
        }


        /// <summary>
        /// Reverses GetShortFromBytes by writing the low byte first, so -1 becomes {0xFF, 0xFF}. A
        /// byte array of odd length that went through GetShortFromBytes comes back one zero byte
        /// longer.
        /// </summary>
        internal static byte[] GetBytesFromShort(short[] data)
        {
            byte[] rawBytes = new byte[data.Length * 2];
            int count = 0;
            foreach (var d in data)
            {
                rawBytes[count++] = (byte)d;
                rawBytes[count++] = (byte)((d >> 8) & 0xff);
            }
            return rawBytes;
        }


        public short RemoveDcOffset()
        {
            return RemoveDcOffset(PcmData);
        }

        /// <summary>
        /// Subtracts the mean in place and returns it. The short cast truncates the mean toward
        /// zero: {10, 20, 33} has mean 21 and becomes {-11, -1, 12}. A mean smaller than 1 in size
        /// truncates to 0 and leaves the data as it is. An empty array makes Average throw
        /// InvalidOperationException.
        /// </summary>
        public static short RemoveDcOffset(short[] data)
        {
            var avg = (short)data.Average(element => element);
            if (avg == 0)
            {
                return avg;
            }
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (short)(data[i] - avg);
            }
            return avg;
        }

        /// <summary>
        /// Works like the short version but subtracts the exact mean, with no truncation.
        /// </summary>
        public static double RemoveDcOffset(double[] data)
        {
            var avg = data.Average(element => element);

            if (avg == 0)
            {
                return avg;
            }

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (data[i] - avg);
            }
            return avg;
        }

        public static TimeSpan GetMp3Duration(string filename)
        {
            using (var reader = new Mp3FileReader(filename))
            {
                return reader.TotalTime;
            }

        }

        /// <summary>
        /// Walks the MP3 frames straight from the file and adds each frame's sample count divided
        /// by its rate, so a 1152-sample frame at 44100 Hz adds about 0.0261 s. Any exception ends
        /// the walk and returns the seconds summed so far, so a missing file gives 0.
        /// </summary>
        public static double GetMediaDuration(string MediaFilename)
        {
            double totalDuration = 0;

            try
            {

                using (var fileStream = File.OpenRead(MediaFilename))
                {
                    var mp3 = Mp3Frame.LoadFromStream(fileStream);

                    while (mp3 != null)
                    {
                        if (mp3.ChannelMode == ChannelMode.JointStereo)
                        {
                            totalDuration += (double)mp3.SampleCount / mp3.SampleRate;
                        }
                        else
                        {
                            totalDuration += (double)mp3.SampleCount / mp3.SampleRate;
                        }

                        mp3 = Mp3Frame.LoadFromStream(fileStream);
                    }
                }
            }
            catch
            {
            }

            return totalDuration;
        }

        public static int GetMp3SampleRate(string filename)
        {
            using (var reader = new Mp3FileReader(filename))
            {
                return reader.WaveFormat.SampleRate;
            }

        }

        /// <summary>
        /// Static, so every caller shares them. PcmToAcm encodes with the first instance and
        /// AcmToPcm decodes with the second.
        /// </summary>
        static MicrosoftAdpcmChatCodec acmEncoder = new MicrosoftAdpcmChatCodec();
        static MicrosoftAdpcmChatCodec acmDecoder = new MicrosoftAdpcmChatCodec();



        /// <summary>
        /// Streams the decoded file in blocks of 65536 samples per channel. Each block's ByteLength
        /// bytes are written until Read returns 0.
        /// </summary>
        public static void FlacFileToPcm(string filename, Stream stream)
        {
            FlakeReader reader = new FlakeReader(filename, null);
            try
            {
                int block = 65536;
                AudioBuffer buffer = new AudioBuffer(reader.PCM, block);
                while (reader.Read(buffer, block) > 0)
                {
                    stream.Write(buffer.Bytes, 0, buffer.ByteLength);
                }
            }
            finally
            {
                reader.Close();
            }
        }
        /// <summary>
        /// Decodes the whole file in one read into a buffer sized to reader.Length. It then
        /// interleaves channel 0, plus channel 1 for any multi-channel file, into shorts, so three
        /// stereo frames become L R L R L R. Channels after the second are not copied, and each int
        /// sample is cast straight to short.
        /// </summary>
        public static short[] FlacFileToPcm(string filename)
        {
            FlakeReader reader = new FlakeReader(filename, null);
            try
            {
                AudioBuffer buffer = new AudioBuffer(reader.PCM, (int)reader.Length);
                reader.Read(buffer, (int)reader.Length);
                var samples = buffer.Samples;
                bool isStereo = reader.PCM.ChannelCount != 1;
                var length = samples.GetLength(0);
                // Sized for the one or two channels written below.
                var rv = new short[length * (isStereo ? 2 : 1)];
                int x = 0;
                for (int i = 0; i < length; i++)
                {
                    rv[x++] = (short)samples[i, 0];
                    if (isStereo)
                    {
                        rv[x++] = (short)samples[i, 1];
                    }
                }
                return rv;
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Encodes headerless 16-bit interleaved samples from s as FLAC at fileName, with the
        /// extension changed to .flac. BitsPerSample in wavAudioInfo is not used, because the
        /// stream is always read as 16-bit.
        /// </summary>
        public static void SaveToFlac(string fileName, WavAudioInfo wavAudioInfo, Stream s)
        {
            AudioPCMConfig pcm = new AudioPCMConfig(16, wavAudioInfo.Channels, wavAudioInfo.Samplerate);

            FlakeWriterSettings settings = new FlakeWriterSettings { EncoderMode = "5", PCM = pcm };
            FlakeWriter writer = new FlakeWriter(Path.ChangeExtension(fileName, ".flac"), null, settings);
            try
            {
                writer.Settings.Padding = 1;
                writer.DoSeekTable = false;
                var data = new byte[16384];
                int bytesRead;
                // Reads from the stream's current position in 16384-byte chunks until Read returns
                // 0. A full stereo chunk holds 4096 frames.
                while ((bytesRead = s.Read(data, 0, data.Length)) > 0)
                {

                    AudioBuffer buff = new AudioBuffer(pcm, data, bytesRead / (2 * pcm.ChannelCount));    // 16 bit per sample = 2 bytes
                    writer.Write(buff);
                }
            }
            finally
            {
                writer.Close();
            }
        }
        public static TimeSpan GetWavFileDuration(string fileName)
        {
            using (var reader = new WaveFileReader(fileName))
            {
                return reader.TotalTime;
            }
        }

        /// <summary>
        /// Removes durationMs worth of frames from the end. At 44100 Hz stereo, 500 ms drops 22050
        /// frames (44100 values). If that is more than the data holds, the result is empty.
        /// </summary>
        public void TrimEnd(double durationMs)
        {
            // calculate number of values to remove: whole frames of Channels values each
            int sampleRate = GetSampleRate();
            int sampleCount = (int)Math.Round(sampleRate * (durationMs / 1000.0)) * Channels;

            var limit = PcmData.Length - sampleCount;
            // With durationMs 0 the limit equals the length and every value is kept. The filter
            // builds a new array rather than shrinking the old one.
            PcmData = PcmData.Where((element, i) => i < limit).ToArray();
        }

        /// <summary>
        /// Finds the first quiet stretch of at least durationMs and cuts it down to its last
        /// shortenTo milliseconds. The scan then starts again from the beginning, until no such
        /// stretch remains. noiseLevel is a dBFS threshold: a frame whose peak is 327 sits at about
        /// -40.02 dB, so it counts as quiet when noiseLevel is -40.
        /// </summary>
        public void TrimSilence(int noiseLevel, double durationMs, double shortenTo = 0)
        {
            int sampleRate = GetSampleRate();
            // sampleCount is in frames, shortenToSampleCount in values (whole frames)
            int sampleCount = (int)Math.Round(sampleRate * (durationMs / 1000.0));
            int shortenToSampleCount = (int)Math.Round(sampleRate * (shortenTo / 1000.0)) * Channels;

            bool runAgain = true;
            while (runAgain)
            {
                int countLow = 0;
                int startvalue = -1;
                // A quiet run that reaches the end of the data stops at its last value.
                int stopvalue = PcmData.Length - 1;
                runAgain = false;

                // Scans whole frames: a frame is quiet when all its channels are.
                for (int x = 0; x < PcmData.Length; x += Channels)
                {
                    short value = 0;
                    for (int c = x; c < x + Channels && c < PcmData.Length; c++)
                        value = Math.Max(value, Math.Abs(PcmData[c]));

                    // A frame of all zeros gives Log10(0), which is negative infinity, so such a
                    // frame is always quiet.
                    if ((20 * Math.Log10(value / 32767.0)) < noiseLevel)
                    {
                        if (countLow == 0)
                        {
                            startvalue = x;
                        }
                        countLow++;
                    }
                    else
                    {
                        // A loud frame ends the run. A run long enough is cut at once; a shorter
                        // run is discarded and counting starts over.
                        if (countLow >= sampleCount)
                        {
                            stopvalue = x - 1;
                            break;
                        }
                        countLow = 0;
                    }
                }

                // This also holds when a long enough quiet run reaches the end of the data. The
                // loop then ended without break, and stopvalue is still the last index.
                if (countLow >= sampleCount)
                {
                    // Keeps the last shortenToSampleCount quiet values before the loud frame. At
                    // 8000 Hz mono, shortenTo 100 keeps 800.
                    PcmData = PcmData.Where((element, i) => i < startvalue || i > (stopvalue - shortenToSampleCount)).ToArray();
                    // Example at 8000 Hz mono with durationMs 500 and shortenTo 100: a quiet run
                    // over indices 1000 to 5999, followed by a loud value, gives sampleCount 4000
                    // and stopvalue 5999. The cut removes indices 1000 through 5199.
                    runAgain = true;
                }
            }
        }

        /// <summary>
        /// MP3 and WAV rates are reread from the header at Filename, while FLAC uses the rate the
        /// constructor stored.
        /// </summary>
        private int GetSampleRate()
        {
            int sampleRate;
            if (IsMp3)
            {
                sampleRate = MP3Info(Filename).Samplerate;
            }
            else if (IsFlac)
            {
                sampleRate = SampleRate;
            }
            else
            {
                sampleRate = WavInfo(Filename).Samplerate;
            }
            return sampleRate;
        }

        /// <summary>
        /// Normalize pcm data. Scale value=1 will make shorts to go between short.max and short.min., value 0.5 between half value.
        /// <remarks>Value should never be higher than 1.</remarks>
        /// </summary>
        public void Normalize(float scale)
        {
            if (PcmData.Length == 0)
            {
                return;
            }
            // The int cast lets Math.Abs take -32768, which has no positive short counterpart.
            float samplesMax = PcmData.Max(element => Math.Abs((int)element));
            // Example: a peak of 16384 with scale 1 gives a factor of 32767 / 16384, so 16384 maps
            // to 32767 and -16384 maps to -32767.
            float factor = (short.MaxValue * scale) / samplesMax;
            for (int i = 0; i < PcmData.Length; i++)
            {
                int pcm32 = (int)Math.Round(PcmData[i] * factor);
                // The cast keeps only the low 16 bits, so results must already lie within short
                // range.
                var pcm16 = (short)pcm32;
                PcmData[i] = pcm16;
            }
        }


        /// <summary>
        /// Decodes the whole file into memory and reads the decoded bytes as 16-bit little-endian
        /// samples, interleaved when the file is stereo.
        /// </summary>
        public static short[] MP3FileToPcm(string filename)
        {
            using (var reader = new Mp3FileReader(filename))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    byte[] block = new byte[4096];
                    while (true)
                    {
                        int bytesRead = reader.Read(block, 0, block.Length);
                        if (bytesRead == 0)
                        {
                            break;
                        }
                        stream.Write(block, 0, bytesRead);
                    }
                    return GetShortFromBytes(stream.ToArray());
                }
            }
        }

        /// <summary>
        /// Copies the decoded PCM bytes, not the MP3 frames.
        /// </summary>
        public static void MP3FileToPcm(string filename, Stream stream)
        {
            using (var reader = new Mp3FileReader(filename))
            {
                reader.CopyTo(stream);
            }
        }

        /// <summary>
        /// Loads the data chunk into memory, then converts it according to bitsPerSample.
        /// </summary>
        public static short[] WavFileToPcm(string filename, int bitsPerSample)
        {
            using (var reader = new WaveFileReader(filename))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    byte[] block = new byte[4096];
                    while (true)
                    {
                        int bytesRead = reader.Read(block, 0, block.Length);
                        if (bytesRead == 0)
                        {
                            break;
                        }
                        stream.Write(block, 0, bytesRead);
                    }
                    if (bitsPerSample == 16)
                    {
                        return GetShortFromBytes(stream.ToArray());
                    }
                    if (bitsPerSample == 8)
                    {
                        // Unsigned 8-bit values are widened as (b - 128) << 8, so 255 becomes 32512.
                        var data = Array.ConvertAll(stream.ToArray(), item => (short)item);
                        for (int i = 0; i < data.Length; i++)
                        {
                            data[i] = (short)((data[i] - 128) << 8);
                        }
                        return data;
                    }
                    // Reached for any depth other than 8 or 16 bits, such as 24 or 32.
                    throw (new FormatException("Unsupported WAV format"));
                }
            }
        }

        /// <summary>
        /// Writes the data chunk as 16-bit little-endian bytes. 16-bit data is copied unchanged.
        /// Any other depth is handled as unsigned 8-bit and widened; unlike the array version, this
        /// one throws no FormatException.
        /// </summary>
        public static void WavFileToPcm(string filename, int bitsPerSample, Stream stream)
        {
            using (var reader = new WaveFileReader(filename))
            {
                if (bitsPerSample == 16)
                {
                    reader.CopyTo(stream);
                    return;
                }
                byte[] block = new byte[4096];
                byte[] nul = new byte[1];
                for (; ; )
                {
                    int bytesRead = reader.Read(block, 0, block.Length);
                    if (bytesRead == 0)
                    {
                        break;
                    }
                    for (int i = 0; i < bytesRead; i++)
                    {
                        short val = (short)((block[i] - 128) << 8);
                        // The shift always leaves the low byte 0. block[i] is reused to hold it,
                        // because that input byte has already been consumed.
                        block[i] = (byte)(val & 0xff);
                        nul[0] = (byte)((val >> 8) & 0xff);
                        stream.Write(block, i, 1);
                        stream.Write(nul, 0, 1);
                    }

                }
            }
        }

        /// <summary>
        /// The bitrate comes from the first frame only, as that frame reports it. Channels and
        /// sample rate come from the reader's MP3 format.
        /// </summary>
        public static Mp3AudioInfo MP3Info(string filename)
        {
            int Channels = 0;
            int MP3BitRate = 0;
            int Samplerate = 0;
            using (var reader = new Mp3FileReader(filename))
            {
                var frame = reader.ReadNextFrame();

                Channels = reader.Mp3WaveFormat.Channels;
                MP3BitRate = frame.BitRate;
                Samplerate = reader.Mp3WaveFormat.SampleRate;
            }

            return new Mp3AudioInfo { Channels = Channels, MP3BitRate = MP3BitRate, Samplerate = Samplerate };
        }

        /// <summary>
        /// Overwrites Filename with PcmData in the format chosen at construction.
        /// </summary>
        public void Save()
        {
            if (IsMp3)
            {
                var audioinfo = AudioHelper.MP3Info(Filename);

                // Turns a bitrate in bits per second into kilobits for the LAME writer, so 128000
                // becomes 128. Values of 1000 or less pass unchanged.
                if (audioinfo.MP3BitRate > 1000)
                {
                    audioinfo.MP3BitRate = audioinfo.MP3BitRate / 1000;
                }

                AudioHelper.SaveToMp3(Filename, audioinfo, PcmData);
            }
            else
            {
                if (IsFlac)
                {
                    using (var stream = new MemoryStream(GetBytesFromShort(PcmData)))
                    {
                        // Channels and SampleRate come from the constructor, not from rereading
                        // the file.
                        AudioHelper.SaveToFlac(Filename, new WavAudioInfo { Channels = Channels, Samplerate = SampleRate }, stream);
                    }
                }
                else
                {
                    // Rate and channels are reread from the old header, but SaveToWav always
                    // writes 16-bit, so an 8-bit source is saved as 16-bit.
                    AudioHelper.SaveToWav(Filename, AudioHelper.WavInfo(Filename), PcmData);
                }
            }
        }

        public static void SaveToMp3(string savetofilename, Mp3AudioInfo audioinfo, short[] pcmdata)
        {
            // Save as mp3. GetTempFileName creates an empty file; the WAV goes beside it with
            // ".wav" added, and both are deleted at the end.
            string tempName = Path.GetTempFileName();
            string tempWavName = tempName + ".wav";
            if (File.Exists(tempWavName))
            {
                File.Delete(tempWavName);
            }

            try
            {
                AudioHelper.SaveToWav(tempWavName, new WavAudioInfo { Channels = audioinfo.Channels, Samplerate = audioinfo.Samplerate }, pcmdata);

                // Reading the temp file back gives LAME the exact wave format written above.
                // MP3BitRate is passed unchanged, which is why Save converts it to kilobits first.
                using (var reader = new WaveFileReader(tempWavName))
                {
                    using (var writer = new LameMP3FileWriter(savetofilename, reader.WaveFormat, audioinfo.MP3BitRate))
                    {
                        reader.CopyTo(writer);
                    }
                }
            }
            finally
            {
                if (File.Exists(tempWavName))
                {
                    File.Delete(tempWavName);
                }
                File.Delete(tempName);
            }
        }

        /// <summary>
        /// The stream must hold headerless interleaved 16-bit samples, because WaveFormat(rate,
        /// channels) describes 16-bit PCM. Copying starts at the stream's current position.
        /// </summary>
        public static void SaveToMp3(string savetofilename, Mp3AudioInfo audioinfo, Stream pcmdata)
        {
            // Save as mp3
            WaveFormat wavformat = new WaveFormat(audioinfo.Samplerate, audioinfo.Channels);
            using (var writer = new LameMP3FileWriter(savetofilename, wavformat, audioinfo.MP3BitRate))
            {
                pcmdata.CopyTo(writer);
            }
        }

        public static void ConvertWavFileToMp3(string wavFilename, string mp3Filename, int bitRate)
        {
            using (var reader = new WaveFileReader(wavFilename))
            {
                using (var writer = new LameMP3FileWriter(mp3Filename, reader.WaveFormat, bitRate))
                {
                    reader.CopyTo(writer);
                }
            }
        }

        /// <summary>
        /// Always writes 16-bit PCM; info.BitsPerSample is ignored.
        /// </summary>
        public static void SaveToWav(string filename, WavAudioInfo info, short[] pcmData)
        {
            var data = GetBytesFromShort(pcmData);
            using (var writer = new WaveFileWriter(filename, new WaveFormat(info.Samplerate, 16, info.Channels)))
            {
                writer.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// pcmData must already hold 16-bit little-endian interleaved bytes. They are copied from
        /// the current position without any check.
        /// </summary>
        public static void SaveToWav(string filename, WavAudioInfo info, Stream pcmData)
        {
            using (var writer = new WaveFileWriter(filename, new WaveFormat(info.Samplerate, 16, info.Channels)))
            {
                pcmData.CopyTo(writer);
            }
        }


        /// <summary>
        /// Opens the file only to read its format header.
        /// </summary>
        public static WavAudioInfo WavInfo(string filename)
        {
            int Channels = 0;
            int Samplerate = 0;
            int bitsPerSample = 0;

            using (var reader = new WaveFileReader(filename))
            {
                Samplerate = reader.WaveFormat.SampleRate;
                Channels = reader.WaveFormat.Channels;
                bitsPerSample = reader.WaveFormat.BitsPerSample;
            }

            return new WavAudioInfo { Samplerate = Samplerate, Channels = Channels, BitsPerSample = bitsPerSample };
        }

        /// <summary>
        /// Compresses the specified data with Gzip
        /// </summary>
        /// <param name="rawin">Decompressed data</param>
        /// <returns>Gzip compressed</returns>
        public static short[] Compress(short[] rawin)
        {
            byte[] data = GetBytesFromShort(rawin);
            using (MemoryStream ms = new MemoryStream())
            {
                // leaveOpen keeps ms usable after the GZipStream is disposed. Disposing the
                // GZipStream first writes the gzip trailer before ToArray runs.
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    zip.Write(data, 0, data.Length);

                }
                // An odd gzip length gets padding from GetShortFromBytes, so the packed array
                // yields one extra zero byte when it is converted back.
                return GetShortFromBytes(ms.ToArray());
            }
        }

        /// <summary>
        /// Uncompress Gzip-ed data.
        /// </summary>
        /// <param name="gzipin">Gzip compressed data</param>
        /// <returns>Uncompressed bytes.</returns>
        public static short[] Decompress(short[] gzipin)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(GetBytesFromShort(gzipin)),
                      CompressionMode.Decompress))
            {
                byte[] buffer = new byte[4096];
                using (MemoryStream ms = new MemoryStream())
                {
                    int rb = 0;
                    do
                    {
                        rb = zip.Read(buffer, 0, 4096);
                        if (rb > 0)
                        {
                            ms.Write(buffer, 0, rb);
                        }
                    } while (rb > 0);
                    return GetShortFromBytes(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Treats the input as headerless 22050 Hz 16-bit mono, resamples it to 8000 Hz through an
        /// ACM conversion stream, and then encodes it with the shared ADPCM encoder. One second of
        /// input, 22050 samples, becomes about 8000 samples before encoding. The encoded bytes are
        /// returned packed two per short.
        /// </summary>
        public static short[] PcmToAcm(short[] data)
        {
            byte[] samples = GetBytesFromShort(data);
            //raw wave format
            //opposed to the others, the raw PCM wave has no header and the sample rate is not known. Use the code below to assign headers.
            WaveFormat pcmRawdataformat = new WaveFormat(8000, 16, 1); //8khz 16 bit mono
            //in a memory stream, pipe them to the converter to resample
            MemoryStream inRawMemStream = new MemoryStream();
            using (MemoryStream ms = new MemoryStream(samples))
            {
                using (RawSourceWaveStream rstream = new RawSourceWaveStream(ms, new WaveFormat(22050, 16, 1)))  //22.05 kHz 16 bit mono
                {
                    //resample to 8 kHz
                    using (WaveFormatConversionStream convstream = new WaveFormatConversionStream(pcmRawdataformat, rstream))
                    {
                        convstream.CopyTo(inRawMemStream);
                        byte[] inPCM = inRawMemStream.ToArray();
                        return GetShortFromBytes(AudioHelper.acmEncoder.Encode(inPCM, 0, inPCM.Length));
                    }
                }
            }
        }

        /// <summary>
        /// The output is not resampled back to 22050 Hz. MicrosoftAdpcmChatCodec pairs ADPCM with
        /// 8000 Hz 16-bit mono PCM.
        /// </summary>
        public static short[] AcmToPcm(short[] data)
        {
            byte[] encoded = GetBytesFromShort(data);
            return GetShortFromBytes(AudioHelper.acmDecoder.Decode(encoded, 0, encoded.Length));
        }

        /// <summary>
        /// Treats the samples as 22050 Hz 16-bit mono and encodes them with LAME at 128 into an
        /// in-memory MP3, returned packed two bytes per short. Disposing the writer before ToArray
        /// flushes the last frames.
        /// </summary>
        public static short[] ConvertWavToMp3(short[] data)
        {
            byte[] rawSampleData = GetBytesFromShort(data);
            WaveFormat waveformat = new WaveFormat(22050, 1);
            using (MemoryStream ms = new MemoryStream())
            {
                using (LameMP3FileWriter writer = new LameMP3FileWriter(ms, waveformat, 128))
                {
                    writer.Write(rawSampleData, 0, rawSampleData.Length);
                }
                return GetShortFromBytes(ms.ToArray());
            }
        }


        /// <summary>
        /// MP3 playback blocks, polling every 100 ms until the device has stopped playing. Other
        /// files go to SoundPlayer, which plays WAV.
        /// </summary>
        public static void PlayFile(string fileName)
        {
            if (Path.GetExtension(fileName).ToLower() == ".mp3")
            {
                using (var reader = new Mp3FileReader(fileName))
                {
                    using (var waveobj = new WaveOut())
                    {
                        waveobj.Init(reader);
                        waveobj.Play();
                        // The device stops once it has played what it queued from the reader.
                        while (waveobj.PlaybackState == PlaybackState.Playing)
                        {
                            Thread.Sleep(100);
                        }
                    }
                }

            }
            else
            {
                // SoundPlayer.Play starts playback on another thread and returns without waiting,
                // unlike the MP3 branch.
                using (var player = new SoundPlayer(fileName)) player.Play();
            }
        }
    }
}
