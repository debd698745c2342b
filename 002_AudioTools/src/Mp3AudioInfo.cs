/*
 * Holds MP3 format values; MP3Info takes MP3BitRate from the first frame.
 */
namespace AudioTools
{
    public class Mp3AudioInfo
    {
        public int Channels { get; set; }
        public int MP3BitRate { get; set; }
        public int Samplerate { get; set; }
    }
}
