using System;
using System.IO;
using AudioTools;

// Loads a .wav, .mp3 or .flac file, cuts silences longer than half a second down to 0.1 s,
// normalizes it and saves it as an MP3 next to it: AudioToolsExample <file>
class Program
{
    static void Main(string[] args)
    {
        var audio = new AudioHelper(args[0]);
        audio.TrimSilence(-40, 500, 100);
        audio.Normalize(1f);
        string mp3 = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), Path.GetFileNameWithoutExtension(args[0]) + "-edited.mp3");
        AudioHelper.SaveToMp3(mp3, new Mp3AudioInfo { Channels = audio.Channels, Samplerate = audio.SampleRate, MP3BitRate = 128 }, audio.PcmData);
        Console.WriteLine("{0}: {1:0.00} s", mp3, AudioHelper.GetMp3Duration(mp3).TotalSeconds);
    }
}
