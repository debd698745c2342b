/*
 * Holds WAV format values; SaveToWav and SaveToFlac ignore BitsPerSample.
 */
namespace AudioTools
{
    public class WavAudioInfo
    {
        public int Channels { get; set; }
        public int Samplerate { get; set; }
        public int BitsPerSample { get; set; }
    }
}
