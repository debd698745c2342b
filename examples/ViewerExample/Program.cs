// Example of the AudioViewer library: opens the sound file named on the command line in the sound
// editor window the way a host does, and waits until the window is closed.
using System;
using System.IO;
using System.Threading;
using AudioViewer;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("Usage: ViewerExample <file.wav|file.mp3|file.flac>");
            return 1;
        }

        new AudioiVieverFormThread().Show(Path.GetFullPath(args[0]), "ViewerExample");
        while (AudioiVieverFormThread.IsVisible)
            Thread.Sleep(200);
        return 0;
    }
}
