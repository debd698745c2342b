using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AudioTools;
using NAudio.Wave;
using Xunit;

namespace AudioTools.Tests
{
    /// <summary>
    /// Files the tests share: a 1 s 440 Hz tone, 44.1 kHz stereo, as 16-bit WAV and turned into MP3
    /// and FLAC by the library itself.
    /// </summary>
    public class ToneFiles : IDisposable
    {
        /// <summary>
        /// A fresh folder per fixture instance, so files left by an earlier run can't collide with
        /// this one.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "audiotools-tests-" + Guid.NewGuid().ToString("N"));
        public readonly short[] Tone = AudioHelperTests.MakeTone(44100, 2, 1.0);
        public string Wav => Path.Combine(Dir, "tone.wav");
        public string Mp3 => Path.Combine(Dir, "tone.mp3");
        public string Flac => Path.Combine(Dir, "tone.flac");

        public ToneFiles()
        {
            Directory.CreateDirectory(Dir);
            // The WAV must be written first, because the MP3 is encoded from it.
            AudioHelper.SaveToWav(Wav, new WavAudioInfo { Channels = 2, Samplerate = 44100 }, Tone);
            AudioHelper.ConvertWavFileToMp3(Wav, Mp3, 128);
            using (var s = new MemoryStream(AudioHelper.GetBytesFromShort(Tone)))
                AudioHelper.SaveToFlac(Flac, new WavAudioInfo { Channels = 2, Samplerate = 44100 }, s);
        }

        public void Dispose()
        {
            // Recursive, so it also removes the files the tests write into Dir (gap.*, left.wav,
            // t5*.mp3, and so on).
            Directory.Delete(Dir, true);
        }
    }

    public class AudioHelperTests : IClassFixture<ToneFiles>
    {
        private readonly ToneFiles f;

        public AudioHelperTests(ToneFiles files)
        {
            f = files;
        }

        /// <summary>
        /// The samples are interleaved, with the same value in every channel. Silence covers
        /// [silenceFrom, silenceTo); the defaults of -1, -1 give none. n is truncated: 2.0 s at
        /// 16000 Hz gives 32000 frames.
        /// </summary>
        public static short[] MakeTone(int rate, int channels, double seconds, double silenceFrom = -1, double silenceTo = -1)
        {
            int n = (int)(rate * seconds);
            var data = new short[n * channels];
            for (int i = 0; i < n; i++)
            {
                double t = (double)i / rate;
                short v = t >= silenceFrom && t < silenceTo ? (short)0 : (short)(12000 * Math.Sin(2 * Math.PI * 440 * t));
                for (int c = 0; c < channels; c++)
                    data[i * channels + c] = v;
            }
            return data;
        }

        private static double Rms(short[] data)
        {
            // Average throws on an empty array, so an empty decode fails here rather than passing.
            return Math.Sqrt(data.Average(v => (double)v * v));
        }

        // a decoded MP3 has the encoder's delay and padding: at most two frames more, never less
        private static void AssertMp3Decoded(short[] expected, short[] decoded, int channels)
        {
            // 1152 samples per channel is one MPEG-1 Layer III frame. The lower-rate MPEG-2 frames
            // hold 576, which fits within the same bound.
            Assert.InRange(decoded.Length, expected.Length, expected.Length + 2 * 1152 * channels);
            Assert.InRange(Rms(decoded), Rms(expected) * 0.9, Rms(expected) * 1.1);
        }

        [Fact]
        public void T1_GetAudioInfoReadsEachFormat()
        {
            int rate, ch, bitrate, bits;
            AudioHelper.GetAudioInfo(f.Wav, out rate, out ch, out bitrate, out bits);
            // A field that doesn't apply to the format comes back as -1: bitrate for WAV and FLAC,
            // bit depth for MP3. The MP3 bitrate is in bit/s, so 128 kbit/s gives 128000.
            Assert.Equal(new[] { 44100, 2, -1, 16 }, new[] { rate, ch, bitrate, bits });
            AudioHelper.GetAudioInfo(f.Mp3, out rate, out ch, out bitrate, out bits);
            Assert.Equal(new[] { 44100, 2, 128000, -1 }, new[] { rate, ch, bitrate, bits });
            AudioHelper.GetAudioInfo(f.Flac, out rate, out ch, out bitrate, out bits);
            Assert.Equal(new[] { 44100, 2, -1, 16 }, new[] { rate, ch, bitrate, bits });
        }

        [Fact]
        public void T2_DecodesEachFormatTo16BitPcm()
        {
            int rate, ch, bitrate;
            // WAV and FLAC are lossless, so the samples must match exactly.
            Assert.Equal(f.Tone, AudioHelper.GetPcmDataFromSoundFile(f.Wav, out rate, out ch, out bitrate));
            Assert.Equal(f.Tone, AudioHelper.GetPcmDataFromSoundFile(f.Flac, out rate, out ch, out bitrate));
            var mp3 = AudioHelper.GetPcmDataFromSoundFile(f.Mp3, out rate, out ch, out bitrate);
            AssertMp3Decoded(f.Tone, mp3, 2);

            var bytes = AudioHelper.GetBytesFromShort(f.Tone);
            var wavStream = new MemoryStream();
            AudioHelper.WavFileToPcm(f.Wav, 16, wavStream);
            Assert.Equal(bytes, wavStream.ToArray());
            var flacStream = new MemoryStream();
            AudioHelper.FlacFileToPcm(f.Flac, flacStream);
            Assert.Equal(bytes, flacStream.ToArray());
            var mp3Stream = new MemoryStream();
            AudioHelper.MP3FileToPcm(f.Mp3, mp3Stream);
            // The stream form must give exactly the samples of the array form.
            Assert.Equal(AudioHelper.GetBytesFromShort(mp3), mp3Stream.ToArray());
        }

        [Fact]
        public void T3_Durations()
        {
            Assert.Equal(TimeSpan.FromSeconds(1), AudioHelper.GetWavFileDuration(f.Wav));
            Assert.Equal(1, AudioHelper.GetFlacFileDuration(f.Flac));
            // The 0.06 s of slack allows for the encoder's delay and padding frames.
            Assert.InRange(AudioHelper.GetMp3Duration(f.Mp3).TotalSeconds, 1.0, 1.06);
            Assert.InRange(AudioHelper.GetMediaDuration(f.Mp3), 1.0, 1.06);
            Assert.Equal(44100, AudioHelper.GetMp3SampleRate(f.Mp3));
        }

        [Theory]
        [InlineData(".wav")]
        [InlineData(".flac")]
        [InlineData(".mp3")]
        public void T4_LoadEditAndSaveInOwnFormat(string ext)
        {
            // 16 kHz mono: 0.5 s tone, 1 s silence, 0.5 s tone
            var source = MakeTone(16000, 1, 2.0, 0.5, 1.5);
            string wav = Path.Combine(f.Dir, "gap.wav"), file = Path.Combine(f.Dir, "gap" + ext);
            AudioHelper.SaveToWav(wav, new WavAudioInfo { Channels = 1, Samplerate = 16000 }, source);
            if (ext == ".mp3")
                AudioHelper.ConvertWavFileToMp3(wav, file, 64);
            if (ext == ".flac")
                using (var s = new MemoryStream(AudioHelper.GetBytesFromShort(source)))
                    AudioHelper.SaveToFlac(file, new WavAudioInfo { Channels = 1, Samplerate = 16000 }, s);

            var audio = new AudioHelper(file);
            int loaded = audio.PcmData.Length;
            audio.TrimSilence(-40, 500, 100);
            // the silent second is cut down to 100 ms (1600 samples)
            Assert.InRange(loaded - audio.PcmData.Length, 14400 - 20, 14400 + 20);
            // 100 ms at 16 kHz mono is 1600 samples, which brings the total removed to 16000.
            audio.TrimEnd(100);
            Assert.InRange(loaded - audio.PcmData.Length, 16000 - 20, 16000 + 20);
            for (int i = 0; i < audio.PcmData.Length; i++)
                audio.PcmData[i] += 300;
            Assert.InRange(audio.RemoveDcOffset(), 290, 310);
            audio.Normalize(0.5f);
            // Half of full scale on a 16-bit peak is 16383 or 16384, depending on rounding.
            Assert.InRange(audio.PcmData.Max(v => Math.Abs((int)v)), 16383, 16384);
            audio.Save();

            var edited = audio.PcmData;
            var reloaded = new AudioHelper(file).PcmData;
            // Saving as MP3 re-encodes the samples, so only length and level can be compared.
            if (ext == ".mp3")
                AssertMp3Decoded(edited, reloaded, 1);
            else
                Assert.Equal(edited, reloaded);
        }

        [Fact]
        public async Task T4_TrimCountsStereoFramesAndCutsAQuietEnding()
        {
            // 44.1 kHz stereo, tone in the left channel only: 0.5 s tone, 1 s silence, 0.5 s tone,
            // 1 s silence up to the end
            var source = MakeTone(44100, 2, 3.0, 0.5, 1.5);
            for (int i = 0; i < source.Length; i++)
                if (i % 2 == 1 || i >= 2 * 88200)
                    source[i] = 0;
            string wav = Path.Combine(f.Dir, "left.wav");
            AudioHelper.SaveToWav(wav, new WavAudioInfo { Channels = 2, Samplerate = 44100 }, source);

            var audio = new AudioHelper(wav);
            // Run with a 60 s limit, so a trim that never finishes fails the test instead of
            // hanging the run.
            var trim = Task.Run(() => audio.TrimSilence(-40, 500, 100));
            Assert.Same(trim, await Task.WhenAny(trim, Task.Delay(60000)));
            // each silent second is cut down to 0.1 s (4410 frames)
            Assert.InRange(source.Length - audio.PcmData.Length, 2 * 2 * (44100 - 4410), 2 * 2 * (44100 - 4410 + 4));
            int trimmed = audio.PcmData.Length;
            audio.TrimEnd(100);
            // TrimEnd counts frames: 100 ms is 4410 frames, or 8820 samples in stereo.
            Assert.Equal(2 * 4410, trimmed - audio.PcmData.Length);
            // Removing an odd number of samples anywhere would swap the channels from that point
            // on.
            Assert.True(audio.PcmData.Where((v, i) => i % 2 == 1).All(v => v == 0), "the tone moved to the right channel");
            // The 12000-peak tone must survive in the left channel.
            Assert.True(audio.PcmData.Where((v, i) => i % 2 == 0).Max() > 11000);
        }

        [Fact]
        public void T5_WriteAndConvert()
        {
            string wav = Path.Combine(f.Dir, "t5.wav"), mp3a = Path.Combine(f.Dir, "t5a.mp3"), mp3b = Path.Combine(f.Dir, "t5b.mp3"), mp3c = Path.Combine(f.Dir, "t5c.mp3");
            var info = new Mp3AudioInfo { Channels = 2, Samplerate = 44100, MP3BitRate = 160 };
            AudioHelper.SaveToWav(wav, new WavAudioInfo { Channels = 2, Samplerate = 44100 }, new MemoryStream(AudioHelper.GetBytesFromShort(f.Tone)));
            Assert.Equal(f.Tone, AudioHelper.WavFileToPcm(wav, 16));
            AudioHelper.SaveToMp3(mp3a, info, f.Tone);
            AudioHelper.SaveToMp3(mp3b, info, new MemoryStream(AudioHelper.GetBytesFromShort(f.Tone)));
            AudioHelper.ConvertWavFileToMp3(wav, mp3c, 64);
            // The bitrate is given in kbit/s but reported in bit/s.
            Assert.Equal(160000, AudioHelper.MP3Info(mp3a).MP3BitRate);
            Assert.Equal(64000, AudioHelper.MP3Info(mp3c).MP3BitRate);
            foreach (var mp3 in new[] { mp3a, mp3b })
                AssertMp3Decoded(f.Tone, AudioHelper.MP3FileToPcm(mp3), 2);
            // at 64 kbit/s LAME lowers the rate of stereo 44.1 kHz
            Assert.Equal(24000, AudioHelper.MP3Info(mp3c).Samplerate);
            Assert.InRange(AudioHelper.GetMp3Duration(mp3c).TotalSeconds, 1.0, 1.06);
        }

        [Fact]
        public void T6_CombineJoinsMp3Files()
        {
            string combined = Path.Combine(f.Dir, "combined.mp3");
            using (var output = File.Create(combined))
                AudioHelper.Combine(new[] { f.Mp3, f.Mp3 }, output);
            Assert.Equal(2 * AudioHelper.GetMediaDuration(f.Mp3), AudioHelper.GetMediaDuration(combined), 6);
            // An exactly doubled sample count means the frames are joined without a gap or an
            // overlap.
            Assert.Equal(2 * AudioHelper.MP3FileToPcm(f.Mp3).Length, AudioHelper.MP3FileToPcm(combined).Length);
        }

        [Fact]
        public void T7_CompressAndDecompress()
        {
            var packed = AudioHelper.Compress(f.Tone);
            // Tone has 88200 samples, so packed must be shorter than 44100 and the round trip must
            // be exact.
            Assert.True(packed.Length < f.Tone.Length / 2);
            Assert.Equal(f.Tone, AudioHelper.Decompress(packed));
        }

        [Fact]
        public void T8_AdpcmRoundTripGivesToneAt8kHz()
        {
            var tone = MakeTone(22050, 1, 1.0);
            var adpcm = AudioHelper.PcmToAcm(tone);
            // 4 bits a sample plus block headers: about a quarter of 8000 16-bit samples
            Assert.InRange(adpcm.Length, 1950, 2100);
            var pcm = AudioHelper.AcmToPcm(adpcm);
            // About 1 s at 8 kHz, whatever the 22050 Hz input rate.
            Assert.InRange(pcm.Length, 7900, 8100);
            var expected = MakeTone(8000, 1, 1.0);
            // the decoded tone follows the 440 Hz sine at 8 kHz (allowing for resampler delay)
            double best = Enumerable.Range(0, 40).Max(lag =>
                Enumerable.Range(0, 7000).Sum(i => (double)pcm[i + lag] * expected[i]) / 7000 / (Rms(expected) * Rms(expected)));
            Assert.InRange(best, 0.9, 1.1);
        }

        [Fact]
        public void T9_PcmPlayerAndPlayFile()
        {
            var tone = MakeTone(8000, 1, 0.6);
            var stopped = new ManualResetEventSlim();
            using (var player = new PcmPlayer(tone, 8000, 1))
            {
                player.OnPlaybackStopped += () => stopped.Set();
                player.Play();
                Thread.Sleep(200);
                Assert.True(player.GetPosition() > 0);
                player.Pause();
                Assert.Equal(PlaybackStatus.Paused, player.Status);
                long paused = player.GetPosition();
                Thread.Sleep(200);
                Assert.Equal(paused, player.GetPosition());
                player.Play();
                Assert.Equal(PlaybackStatus.Playing, player.Status);
                Assert.True(stopped.Wait(3000));
                // Position is in bytes: 0.6 s at 8000 Hz is 4800 samples, or 9600 bytes.
                Assert.Equal(tone.Length * 2, player.GetPosition());
                Assert.Equal(PlaybackStatus.Stopped, player.Status);
            }

            var watch = Stopwatch.StartNew();
            AudioHelper.PlayFile(f.Mp3);
            // PlayFile must block until the 1 s file has played.
            Assert.InRange(watch.Elapsed.TotalSeconds, 0.9, 3);
        }

        [Fact]
        public void WavFileToPcm_8Bit_MatchesStreamForm()
        {
            string wav = Path.Combine(f.Dir, "8bit.wav");
            var bytes = new byte[] { 128, 255, 0, 64, 192 };
            using (var writer = new WaveFileWriter(wav, new WaveFormat(8000, 8, 1)))
                writer.Write(bytes, 0, bytes.Length);
            var stream = new MemoryStream();
            AudioHelper.WavFileToPcm(wav, 8, stream);

            var pcm = AudioHelper.WavFileToPcm(wav, 8);
            // 8-bit WAV is unsigned; each byte maps to (b − 128) × 256. For example 255 gives
            // 32512, 0 gives −32768 and 64 gives −16384.
            Assert.Equal(new short[] { 0, 32512, -32768, -16384, 16384 }, pcm);
            Assert.Equal(stream.ToArray(), AudioHelper.GetBytesFromShort(pcm));
        }

        [Fact]
        public void ConvertWavToMp3_ReturnsFlushedStream()
        {
            var tone = MakeTone(22050, 1, 1.0);
            // The MP3 bytes come back packed two to a short.
            var mp3 = AudioHelper.GetBytesFromShort(AudioHelper.ConvertWavToMp3(tone));
            string file = Path.Combine(f.Dir, "flushed.mp3");
            // an odd byte count comes back with one 0 byte more, which the MP3 reader passes over
            File.WriteAllBytes(file, mp3);
            AssertMp3Decoded(tone, AudioHelper.MP3FileToPcm(file), 1);
        }

        [Fact]
        public void UnknownExtension_GivesNullAndMinusOnes()
        {
            int rate, ch, bitrate;
            // The file doesn't exist. The call must still return null and set all three outs to
            // -1, rather than throw.
            Assert.Null(AudioHelper.GetPcmDataFromSoundFile(Path.Combine(f.Dir, "sound.ogg"), out rate, out ch, out bitrate));
            Assert.Equal(new[] { -1, -1, -1 }, new[] { rate, ch, bitrate });
        }
    }
}
