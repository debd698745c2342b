using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AudioTools;
using AudioViewer;
using DataStore;
using Xunit;
using ZedGraph;

/// <summary>
/// The editor window's jobs V1-V8, driven through frmViewer's own handlers on the window's own UI
/// thread, as the host opens it (AudioiVieverFormThread).
/// </summary>
public class ViewerTests
{
    /// <summary>
    /// At 22050 Hz a 441 Hz tone repeats every 50 samples.
    /// </summary>
    const int Rate = 22050;
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
    static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AudioViewer.Tests")).FullName;
    static frmViewer form;

    // 2 s of a 441 Hz tone at 0.4 of full scale (the right channel at 0.2), plus an offset.
    static short[] Tone(int channels, int offset = 0)
    {
        // 2 s of frames times the channel count.
        var d = new short[2 * Rate * channels];
        for (int i = 0; i < d.Length; i++)
            d[i] = (short)(offset + 13107 / (i % channels + 1) * Math.Sin(2 * Math.PI * 441 * (i / channels) / Rate));
        return d;
    }

    static string Make(string name, int channels, int offset = 0)
    {
        string f = Path.Combine(Dir, name);
        short[] pcm = Tone(channels, offset);
        var bytes = new byte[pcm.Length * 2];
        // The MP3 and FLAC writers take raw little-endian 16-bit bytes rather than a short array.
        Buffer.BlockCopy(pcm, 0, bytes, 0, bytes.Length);
        if (name.EndsWith(".wav")) AudioHelper.SaveToWav(f, new WavAudioInfo { Channels = channels, Samplerate = Rate }, pcm);
        if (name.EndsWith(".mp3")) AudioHelper.SaveToMp3(f, new Mp3AudioInfo { Channels = channels, Samplerate = Rate, MP3BitRate = 64 }, new MemoryStream(bytes));
        if (name.EndsWith(".flac")) AudioHelper.SaveToFlac(f, new WavAudioInfo { Channels = channels, Samplerate = Rate }, new MemoryStream(bytes));
        return f;
    }

    static void Open(string file)
    {
        new AudioiVieverFormThread().Show(file, "test");
        HostForm();
        WaitLoaded();
    }

    /// <summary>
    /// The host keeps its window in a private static field, so this picks up whichever window it
    /// opened last.
    /// </summary>
    static void HostForm() => form = (frmViewer)typeof(AudioiVieverFormThread).GetField("form", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    // LoadAndSetup has disabled the menu until it ends.
    static void WaitLoaded() => WaitFor(() => Get<MenuStrip>("menuStrip1").Enabled);

    /// <summary>
    /// Every read of the form's state goes through Invoke so it runs on the window's own UI thread.
    /// </summary>
    static T Ui<T>(Func<T> f) => (T)form.Invoke(f);
    static T Get<T>(string field) => Ui(() => (T)typeof(frmViewer).GetField(field, Any).GetValue(form));
    static void Set(string field, object value) => Ui(() => { typeof(frmViewer).GetField(field, Any).SetValue(form, value); return 0; });
    static string Label(string name) => Ui(() => Get<ToolStripItem>(name).Text);
    static GraphPane Pane => Get<ZedGraphControl>("zedGraphControl1").GraphPane;
    static double XMin => Ui(() => Pane.XAxis.Scale.Min);
    static double XMax => Ui(() => Pane.XAxis.Scale.Max);
    static MinMxPoint Selection => Ui(() => Get<GraphSelection>("graphSelection").GetSelection());
    static short[] Samples => Ui(() => { var p = Get<PcmDataStore>("pcmData"); return Enumerable.Range(0, (int)p.Count).Select(i => p[i]).ToArray(); });

    /// <summary>
    /// A handler called without arguments gets the same (sender, EventArgs.Empty) pair a real event
    /// would pass.
    /// </summary>
    static void Click(string handler, params object[] args) =>
        Ui(() => typeof(frmViewer).GetMethod(handler, Any).Invoke(form, args.Length > 0 ? args : new object[] { form, EventArgs.Empty }));

    static void Select(double min, double max) => Ui(() => { Get<GraphSelection>("graphSelection").SetSelection(min, max); return 0; });

    /// <summary>
    /// The condition is evaluated on the UI thread every 50 ms, and the test fails once ms has
    /// passed.
    /// </summary>
    static void WaitFor(Func<bool> done, int ms = 15000)
    {
        var end = DateTime.Now.AddMilliseconds(ms);
        while (!Ui(done))
        {
            Assert.True(DateTime.Now < end, "timed out");
            Thread.Sleep(50);
        }
    }

    /// <summary>
    /// Until disposed, hands every modal window that opens (message box, file dialog) to answer,
    /// on its UI thread.
    /// </summary>
    static IDisposable Answer(Action<Form> answer)
    {
        var stop = new Stop();
        // The poller needs a thread of its own because Click blocks in Invoke until the modal
        // window closes. The done set makes each window get answered only once, and BeginInvoke
        // keeps the poller from waiting on the answer.
        new Thread(() =>
        {
            var done = new HashSet<Form>();
            while (!stop.Stopped)
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.Modal && f.Visible && done.Add(f))
                        f.BeginInvoke(new Action(() => answer(f)));
                Thread.Sleep(100);
            }
        }) { IsBackground = true }.Start();
        return stop;
    }

    class Stop : IDisposable
    {
        public volatile bool Stopped;
        public void Dispose() => Stopped = true;
    }

    /// <summary>
    /// The message text is read from the box's private msgbox_text field.
    /// </summary>
    static string Text(Form box) => (string)box.GetType().GetField("msgbox_text", Any).GetValue(box);
    /// <summary>
    /// Button texts carry an &amp; mnemonic marker, which is stripped before comparing.
    /// </summary>
    static void Press(Form box, string button) => box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "").Equals(button, StringComparison.OrdinalIgnoreCase)).PerformClick();

    // Answers the named file dialog with a file name and a filter index.
    static Action<Form> Choose(string dialog, string file, int filterIndex) => dialogForm =>
    {
        // FilterIndex counts from 1 but the combo box counts from 0, hence filterIndex - 1.
        var dlg = Get<FileDialog>(dialog);
        T F<T>(string n) => (T)typeof(FileDialog).GetField(n, Any).GetValue(dlg);
        F<ComboBox>("fileTypeComboBox").SelectedIndex = filterIndex - 1;
        F<ComboBox>("fileNameComboBox").Text = file;
        F<Button>("openSaveButton").PerformClick();
    };

    [Fact]
    public void V1_OpensWavMp3FlacWithWaveformAndStatusBar()
    {
        string wav = Make("v1.wav", 2), mp3 = Make("v1.mp3", 1), flac = Make("v1.flac", 2);
        void Shows(string f, int ch)
        {
            Assert.Equal("Sound Editor - " + f, Ui(() => form.Text));
            Assert.Equal("22.05 kHz", Label("tsSampleRate"));
            Assert.Equal(ch == 2 ? "Stereo" : "Mono", Label("tsChannel"));
            Assert.StartsWith("00:02.", Label("tsTotalLength"));
            Assert.Equal("RMS + Peak", Label("tsGraphView"));
            Assert.Equal("Ready", Label("tsStatusbar"));
            // Cursor line, RMS and peak curves spanning the whole file.
            Assert.Equal(3, Ui(() => Pane.CurveList.Count));
            // The last X of curve 2 is about 2, the length of the file in seconds.
            Assert.InRange(Ui(() => Pane.CurveList[2].Points[Pane.CurveList[2].Points.Count - 1].X), 1.9, 2.1);
        }
        Open(wav);
        Shows(wav, 2);
        Click("frmViewer_DragDrop", form, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { mp3 }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        WaitLoaded();
        Shows(mp3, 1);
        using (Answer(Choose("openFileDialog1", flac, 1)))
            Click("openToolStripMenuItem_Click");
        WaitLoaded();
        Shows(flac, 2);
    }

    [Fact]
    public void V1_MissingFileShowsErrorAndWindowStaysUsable()
    {
        string missing = Path.Combine(Dir, "missing.wav"), message = null;
        using (Answer(box => { message = Text(box); Press(box, "OK"); }))
            new AudioiVieverFormThread().Show(missing, "test");
        HostForm();
        Assert.Equal($"File does not exist \"{missing}\"", message);
        Assert.True(AudioiVieverFormThread.IsVisible);
        Assert.True(Ui(() => Get<ToolStrip>("toolStrip1").Enabled && Get<MenuStrip>("menuStrip1").Enabled));
        Open(Make("v1b.wav", 1));
        Assert.Equal("Mono", Label("tsChannel"));
    }

    [Fact]
    public void V2_ZoomChangesAxisAndSampleViewBelowThreeQuarterSecond()
    {
        Open(Make("v2.wav", 1));
        // Each zoom in halves the 2 s view: 1 s, then 0.5 s. Going below 0.75 s switches to the
        // Sample view.
        Click("zoomIn_Click");
        Assert.Equal((0.0, 1.0), (XMin, XMax));
        Click("zoomIn_Click");
        Assert.Equal(0.5, XMax);
        Assert.Equal("Sample", Label("tsGraphView"));
        Click("zoomOut_Click");
        Assert.Equal((1.0, "RMS + Peak"), (XMax, Label("tsGraphView")));
        // With controlKey set, zoom in acts on the Y axis, so 1.0 becomes 0.5.
        Set("controlKey", true);
        Click("zoomIn_Click");
        Set("controlKey", false);
        Assert.Equal(0.5, Ui(() => Pane.YAxis.Scale.Max));
        Click("frmViewer_KeyPress", form, new KeyPressEventArgs('r'));
        Assert.Equal((0.0, 2.0, 1.0), (XMin, XMax, Ui(() => Pane.YAxis.Scale.Max)));
    }

    [Fact]
    public void V3_DragBecomesSelectionAndDoubleClickSelectsView()
    {
        Open(Make("v3.wav", 1));
        Ui(() =>
        {
            var zg = Get<ZedGraphControl>("zedGraphControl1");
            // The drag goes from (0.5 s, 0.5) to (1.2 s, -0.5) in pixels. Rounding to whole pixels
            // is why the checks below allow ±0.02.
            PointF a = Pane.GeneralTransform(0.5, 0.5, CoordType.AxisXYScale), b = Pane.GeneralTransform(1.2, -0.5, CoordType.AxisXYScale);
            // OnMouseDown, OnMouseMove and OnMouseUp are protected members of Control, so they are
            // reached by reflection.
            void Mouse(string on, PointF p) => typeof(Control).GetMethod(on, Any).Invoke(zg, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0) });
            Mouse("OnMouseDown", a);
            Mouse("OnMouseMove", b);
            Mouse("OnMouseUp", b);
            return 0;
        });
        Assert.True(Ui(() => Get<GraphSelection>("graphSelection").IsSelection()));
        Assert.InRange(Selection.Min, 0.48, 0.52);
        Assert.InRange(Selection.Max, 1.18, 1.22);
        Assert.Equal((0.0, 2.0), (XMin, XMax));
        Assert.Equal(Selection.Min, Get<TimeLine>("cursorLine").Position);
        Click("zedGraphControl1_DoubleClick");
        Assert.Equal((0.0, 2.0), (Selection.Min, Selection.Max));
    }

    [Fact]
    public void V4_EditsChangeTheSelectedSamples()
    {
        // The offset of 1000 gives the DC removal something to remove.
        Open(Make("v4.wav", 1, offset: 1000));
        // In mono, samples Rate / 2 and Rate fall at 0.5 s and 1.0 s.
        int a = Rate / 2, b = Rate;
        Click("btnRemoveDcOffset_Click");
        Assert.InRange(Samples.Average(s => (double)s), -2, 2);
        Select(0.5, 1.0);
        Click("btnIncreaseVolume_Click");
        // A peak of 13107 raised to about 16384 is a factor of 1.25.
        Assert.InRange(Samples.Skip(a).Take(b - a).Max(), 16300, 16400);
        Click("btnDecreaseVolume_Click");
        Click("btnNormalize_Click");
        short[] s = Samples;
        // After normalizing, the selection peaks near 0.8 of 32768 (about 26214). Outside the
        // selection the peak stays near 13107.
        Assert.InRange(s.Skip(a).Take(b - a).Max(), 26100, 26300);
        Assert.InRange(s.Take(a - 1).Max(), 13000, 13200);
        Click("btnInsertSilence_Click");
        Assert.All(Samples.Skip(a).Take(b - a), v => Assert.Equal(0, v));
        Click("btnRemoveSegment_Click");
        // Removing 0.5 s leaves 44100 - 11025 = 33075 samples, less up to 3.
        Assert.InRange(Samples.Length, Rate * 3 / 2 - 3, Rate * 3 / 2);
        Select(0.2, 0.7);
        Click("btnTrim_Click");
        // 0.2 s to 0.7 s keeps 0.5 s, which is 11025 samples.
        Assert.Equal(Rate / 2, Samples.Length);
        Assert.Equal("00:00.500", Label("tsTotalLength"));
        // Unsaved changes: answering No to "Quit without saving?" keeps the window open.
        string question = null;
        using (Answer(box => { question = Text(box); Press(box, "No"); }))
            Click("closeToolStripMenuItem_Click");
        Assert.Equal("Quit without saving?", question);
        Assert.True(AudioiVieverFormThread.IsVisible);
        // Clears the unsaved flag that the edits set and the No answer left standing.
        Set("_ischanged", false);
    }

    [Fact]
    public void V5_GraphModes()
    {
        Open(Make("v5.wav", 1));
        double Top(int curve) => Ui(() => Enumerable.Range(0, Pane.CurveList[curve].Points.Count).Max(i => Pane.CurveList[curve].Points[i].Y));
        Click("mnuRms_Click");
        Assert.Equal(("RMS", 2), (Label("tsGraphView"), Ui(() => Pane.CurveList.Count)));
        // The RMS of a sine at 0.4 is 0.4 / √2, about 0.283.
        Assert.InRange(Top(1), 0.25, 0.32);
        Click("mnuPeak_Click");
        Assert.Equal(("Peak", 2), (Label("tsGraphView"), Ui(() => Pane.CurveList.Count)));
        Assert.InRange(Top(1), 0.39, 0.41);
        Click("mnuRmsPeak_Click");
        Assert.Equal(("RMS + Peak", 3), (Label("tsGraphView"), Ui(() => Pane.CurveList.Count)));
    }

    [Fact]
    public void V6_PlaySelectionMovesCursorAndStops()
    {
        Open(Make("v6.wav", 1));
        Select(0.2, 0.6);
        // The cursor must pass 0.3 while playing and return to the selection start once the player
        // is gone.
        Click("btnPlay_Click");
        Assert.Equal("Playing", Label("tsStatusbar"));
        WaitFor(() => Get<TimeLine>("cursorLine").Position > 0.3, 3000);
        WaitFor(() => Get<PcmPlayer>("player") == null, 5000);
        Assert.Equal(0.2, Get<TimeLine>("cursorLine").Position, 6);
        Assert.Equal("Ready", Label("tsStatusbar"));
    }

    [Fact]
    public void V7_SaveAsMp3WavFlacKeepsEditedLength()
    {
        Open(Make("v7.wav", 2));
        // Trimming 0.5 s to 1.5 s leaves 1 s of stereo, which is 2 * Rate shorts.
        Select(0.5, 1.5);
        Click("btnTrim_Click");
        foreach (var (name, index) in new[] { ("v7out.mp3", 2), ("v7out.wav", 5), ("v7out.flac", 6) })
        {
            string f = Path.Combine(Dir, name);
            // Deleting first means the checks below read this pass's output, not an earlier run's.
            System.IO.File.Delete(f);
            Set("_ischanged", true);
            // Filter indexes 2, 5 and 6 pick the MP3, WAV and FLAC entries of the save dialog.
            using (Answer(Choose("saveFileDialog1", f, index)))
                Click("btnSave_Click");
            Assert.Equal("Sound Editor - " + f, Ui(() => form.Text));
            Assert.False(Get<bool>("_ischanged"));
            AudioHelper.GetAudioInfo(f, out int rate, out int channels, out int bitrate, out int bits);
            Assert.Equal((Rate, 2), (rate, channels));
            if (name.EndsWith(".mp3"))
            {
                Assert.Equal(64000, bitrate);
                // The range leaves room for encoder padding around the 1 s of audio.
                Assert.InRange(AudioHelper.GetMp3Duration(f).TotalSeconds, 0.95, 1.15);
            }
            else
                Assert.Equal(2 * Rate, name.EndsWith(".wav") ? AudioHelper.WavFileToPcm(f, 16).Length : AudioHelper.FlacFileToPcm(f).Length);
        }
    }

    [Fact]
    public void V8_HostShowsUpdatesClosesAndPumpSends16BitFrames()
    {
        string a = Make("v8a.wav", 1), b = Make("v8b.wav", 2);
        Open(a);
        var first = form;
        Assert.True(AudioiVieverFormThread.IsVisible);
        new AudioiVieverFormThread().Update(b);
        WaitFor(() => form.Text == "Sound Editor - " + b && Get<MenuStrip>("menuStrip1").Enabled);
        Assert.Equal("Stereo", Label("tsChannel"));
        // Closing completes on the window's own thread, so IsVisible is polled for up to 5 s.
        AudioiVieverFormThread.Close();
        for (int i = 0; i < 100 && AudioiVieverFormThread.IsVisible; i++) Thread.Sleep(50);
        Assert.False(AudioiVieverFormThread.IsVisible);
        Open(a);
        Assert.NotSame(first, form);
        Assert.True(AudioiVieverFormThread.IsVisible);

        var pump = new DataPump();
        // Sending before any handler is attached must not throw, and got stays null.
        pump.SendData(new int[1], new int[1], Rate);
        object[] got = null;
        pump.OnFrameReady += (l, r, type, rate) => got = new object[] { l, r, type, rate };
        int[] left = { 1, 2 }, right = { 3, 4 };
        pump.SendData(left, right, Rate);
        Assert.Equal(new object[] { left, right, DataAnalyzer.DataCollector.SampleDataTypeEnum.sdt16Bit, Rate }, got);
    }
}
