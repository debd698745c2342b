/*
 * Loads an mp3, wav or flac file into a disk-backed store of 16-bit samples, draws it as a
 * waveform in a ZedGraph pane, and lets the user select, edit, play and save it. Loading runs
 * LoadAndSetup, which decodes through LoadPcmData on a worker task and then draws with
 * DisplayWaveGraph; later redraws go through UpdateGraph, which picks a decimated RMS/peak view or
 * a per-sample view from the visible time span. Selection edits turn the selected times into
 * sample indices with GetSelectionOrView, change pcmData, set isChanged (which drops the cached
 * full-file curves) and redraw. Playback streams from pcmData through PcmPlayer, whose position
 * callback moves the cursor line and scrolls the view. The handlers share pcmData, sampleRate,
 * channels, the curve caches, and the enabled state of toolStrip1, which acts as a busy flag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZedGraph;
using System.IO;
using System.Threading;
using AudioTools;
using System.Threading.Tasks;
using System.Collections.Generic;
using DataStore;
using System.Linq;
using System.Globalization;
using System.Drawing.Drawing2D;

namespace AudioViewer
{
    public class frmViewer : Form
    {
        /// <summary>
        /// Checked by DisplayWaveGraph before and after its drawing work so a redraw is abandoned
        /// while a new file is being loaded. It is volatile because ShowAudioData can set it from a
        /// thread other than the UI thread.
        /// </summary>
        private volatile bool breakProcess = false;
        private bool _ischanged = false;
        /// <summary>
        /// Approximate number of decimated points drawn across the visible range; the fast value is
        /// used while the scroll thumb is dragged and for the placeholder view, so those redraws
        /// are cheaper.
        /// </summary>
        const int DataPointsToShowNormal = 2000;
        const int DataPointsToShowFast = 500;
        /// <summary>
        /// Owned by this form: it is disposed and replaced on each load, cut and crop, and disposed
        /// on close. It stays null until the first load or the placeholder in frmViewer_Shown.
        /// </summary>
        private PcmDataStore pcmData;
        /// <summary>
        /// Decimated curves for the whole file, kept so that a full-file redraw can skip
        /// decimation. They are reused only when the visible range spans sample 0 to Count and both
        /// lists are non-null.
        /// </summary>
        private List<MinMxPoint> peakSave = null;
        private List<MinMxPoint> rmsSave = null;
        private double[] timeSave;

        /// <summary>
        /// Setting this to true also discards the cached curves, because the samples they were
        /// computed from have changed; setting it to false leaves the caches alone.
        /// </summary>
        private bool isChanged
        {
            get
            {
                return _ischanged;
            }
            set
            {
                _ischanged = value;
                if (_ischanged)
                {
                    peakSave = null;
                    rmsSave = null;
                }
            }
        }

        /// <summary>
        /// Set when Ctrl goes down and cleared on any key release; while set, the zoom buttons and
        /// the mouse wheel act on the Y axis instead of the X axis.
        /// </summary>
        private bool controlKey = false;
        private PcmPlayer player;
        /// <summary>
        /// Time in seconds where the current playback began; GetPlayerPosition adds the player's
        /// own offset to it to get the position in the file.
        /// </summary>
        private double startPlayPosition = 0d;
        /// <summary>
        /// The X range that a ZedGraph zoom produced, saved before that zoom is undone with
        /// ZoomOut, then used on the following zoom event to set the selection or to size the wheel
        /// step.
        /// </summary>
        private double zoomMax = 0;
        private double zoomMin = 0;
        private GraphSelection graphSelection;
        private TimeLine cursorLine;
        private int sampleRate = 0;
        private int bitrate = 0;
        private int channels = 0;
        /// <summary>
        /// Last mouse X position in graph seconds, snapped to a sample boundary; it is the anchor
        /// point for wheel zooming.
        /// </summary>
        private double currentMouseXPos;
        private Point currentMousePos = new Point();
        /// <summary>
        /// Alternates between the two zoom events of one wheel step: the first saves the zoomed
        /// range and undoes it, the second applies the form's own zoom.
        /// </summary>
        private bool zoomRestart;

        /// <summary>
        /// Holds the total play time. Displayed in GUI
        /// </summary>
        private double TotalTime
        {
            // Count includes the values of every channel, so stereo divides by two: 88200 stored
            // values at 44100 Hz stereo give 88200 / 44100 = 2, then 2 / 2 = 1 second. Returns 0
            // before anything is loaded or while sampleRate is 0.
            get
            {
                if (sampleRate == 0 || pcmData == null)
                    return 0;
                double totalTime = (double)pcmData.Count / sampleRate;
                if (channels == 2)
                    totalTime /= 2;
                return totalTime;
            }
        }

        public frmViewer()
        {
            InitializeComponent();
            // The Opaque style tells Windows Forms not to paint the form's background.
            this.SetStyle(ControlStyles.Opaque, true);
        }

        private void frmViewer_Load(object sender, EventArgs e)
        {
            // Events not wired by InitializeComponent are attached here, together with the
            // selection and cursor-line helpers, which both receive the graph control.
            Application.ThreadException += Application_ThreadException;

            zedGraphControl1.GraphPane.XAxis.ScaleFormatEvent += XAxis_ScaleFormatEvent;
            zedGraphControl1.MouseWheel += zedGraphControl1_MouseWheel;
            zedGraphControl1.PointValueEvent += new ZedGraphControl.PointValueHandler(zedGraphControl1_PointValueEvent);

            graphSelection = new GraphSelection(zedGraphControl1);
            graphSelection.OnSelectionChange += graphSelection_OnSelectionChange;
            cursorLine = new TimeLine(zedGraphControl1);
        }

        /// <summary>
        /// Shows all unhandled exceptions of the UI thread
        /// </summary>
        void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Shows the full exception text, including the stack trace, rather than just the
            // message.
            MessageBox.Show(e.Exception.ToString());
        }

        // a callback that gets the text that will appear when you hover over a point with the mouse
        string zedGraphControl1_PointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            // The X value is formatted as a time string, while the Y value is shown as the raw
            // sample value.
            string time = GetFormattedTimeString(curve.Points[iPt].X);

            return string.Format("{0}, {1}", time, curve.Points[iPt].Y);
        }

        /// <summary>
        /// Loads the audio file
        /// </summary>
        /// <param name="filename">Audio filename (wav, pcm, flac, mp3)</param>
        public void ShowAudioData(string filename)
        {
            // Raising breakProcess makes any DisplayWaveGraph already under way return early.
            // Invoke runs the load on the UI thread; because LoadAndSetup is async, Invoke returns
            // once it reaches its first await, so the finally block can clear the flag while
            // decoding is still in progress.
            breakProcess = true;
            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    LoadAndSetup(filename);
                }));
            }
            finally
            {
                breakProcess = false;
            }
        }

        /// <summary>
        /// Shows file info and reads pcm into memory. Can Cancel operation and break current process.
        /// </summary>
        /// <param name="filename">Audio filename (wav, pcm, flac, mp3)</param>
        private async Task LoadAndSetup(string filename)
        {
            // dont try to load a second time while we are loading
            if (!toolStrip1.Enabled) return;

            // Update repaints the status strip at once so that the orange "Loading..." label is
            // visible before the long work begins.
            tsStatusbar.Text = "Loading...";
            tsStatusbar.BackColor = Color.Orange;
            statusStrip1.Update();

            // disable all buttons
            toolStrip1.Enabled = false;
            // The menu and wheel zoom are disabled along with the tool strip so no command can act
            // on pcmData while it is being replaced; the finally block below re-enables all three
            // on every path.
            menuStrip1.Enabled = false;
            zedGraphControl1.IsEnableWheelZoom = false;

            try
            {
                // A missing path is turned into FileNotFoundException so that the matching catch
                // below shows a message naming the file.
                if (!File.Exists(filename)) throw new FileNotFoundException();

                if (!string.IsNullOrEmpty(filename))
                {
                    // dispose the player
                    if (player != null)
                    {
                        // The old player reads from the old pcmData stream, so it is stopped and
                        // disposed before that data is released.
                        player.Stop();
                        player.Dispose();
                    }

                    // clear all memory used by pcm
                    if (pcmData != null)
                    {
                        pcmData.Dispose();
                        pcmData = null;
                    }

                    // clear existing caching
                    rmsSave = null;
                    peakSave = null;

                    int bitsPerSample;
                    // sampleRate, channels and bitrate are fields, so this call updates the state
                    // that TotalTime, playback and saving read; bitsPerSample is only needed by
                    // the wav decoder.
                    AudioHelper.GetAudioInfo(filename, out sampleRate, out channels, out bitrate, out bitsPerSample);
                    if (channels == 2) tsChannel.Text = "Stereo"; else tsChannel.Text = "Mono";
                    
                    // Decoding runs on a thread-pool thread so the window stays responsive;
                    // pcmData is assigned on that thread, and the await resumes on the UI thread
                    // before anything reads it.
                    await Task.Run(() => LoadPcmData(filename, bitsPerSample));

                    // enable all buttons
                    toolStrip1.Enabled = true;
                    // The tool strip is re-enabled before drawing because DisplayWaveGraph returns
                    // immediately while it is disabled.
                    breakProcess = false;

                    Text = "Sound Editor - " + filename;

                    openFileDialog1.InitialDirectory = Path.GetDirectoryName(filename);
                }
                // The previous file's selection and cursor position mean nothing for the new data,
                // so they are reset to the start before the first draw.
                graphSelection.RemoveSelection();
                cursorLine.DrawTimeLine(0, false);

                this.currentFilename = filename;

                double totalTime;
                // Same arithmetic as TotalTime: 441000 stored values at 44100 Hz mono give a 10
                // second view.
                totalTime = (double)pcmData.Count / sampleRate;
                if (channels == 2) totalTime /= 2;

                // The first draw shows the whole file in RMS/peak mode, which also fills the
                // full-file curve caches.
                DisplayWaveGraph(0d, totalTime, DataPointsToShowNormal, false);
                zedGraphControl1.Update();

                BringToFront();
                zedGraphControl1.Focus();

                // A freshly loaded file has no unsaved changes, so closing or opening another file
                // will not prompt.
                isChanged = false;
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show(String.Format("File does not exist \"{0}\"", filename), "Sound editor error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (OutOfMemoryException)
            {
                MessageBox.Show("File too big to open.", "Sound editor error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Collecting right away gives back the memory a failed decode may have allocated
                // before the user tries another file.
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Any other failure, including an unsupported extension, is reported and the form
                // is closed.
                MessageBox.Show(String.Format("{0}", ex.Message), "Sound editor error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
            finally
            {
                // unlock control
                zedGraphControl1.IsEnableWheelZoom = true;
                menuStrip1.Enabled = true;
                toolStrip1.Enabled = true;
                tsStatusbar.Text = "Ready";
                tsStatusbar.BackColor = SystemColors.Control;
            }
        }
        
        /// <summary>
        /// The decoder is chosen from the extension, compared in lower case, so ".WAV" and ".wav"
        /// behave the same; any other extension throws NotSupportedException, which LoadAndSetup
        /// reports. The writer is disposed before the store is built from the storage, so the store
        /// is built only after every decoded sample has been written.
        /// </summary>
        private void LoadPcmData(string filename, int bitsPerSample)
        {
            // Convert audio to pcm data, that we can display in GUI
            IStorage<short> diskStorage = new DiskStorage<short>();
            using (var writer = diskStorage.GetWriteStream())
            {
                if (Path.GetExtension(filename).ToLower() == ".mp3")
                    AudioHelper.MP3FileToPcm(filename, writer);
                else if (Path.GetExtension(filename).ToLower() == ".wav")
                    AudioHelper.WavFileToPcm(filename, bitsPerSample, writer);
                else if (Path.GetExtension(filename).ToLower() == ".flac")
                    AudioHelper.FlacFileToPcm(filename, writer);
                else
                    throw new NotSupportedException();
            }

            pcmData = new PcmDataStore(diskStorage);
        }

        /// <summary>
        /// Updates the zedgraph 
        /// </summary>
        /// <param name="min">Min time to show</param>
        /// <param name="max">Max time to show</param>
        /// /// <param name="dataPointsToShow">Approx number of data points to show</param>
        /// <param name="sampleView">If false, shows RMS and Peak. If true shows each individual sample</param>
        private void DisplayWaveGraph(double min, double max, int dataPointsToShow, bool sampleView)
        {
            // Nothing is drawn while a load has the controls disabled.
            if (!toolStrip1.Enabled) return;

            tsStatusbar.Text = "Working...";
            
            // Refresh paints the "Working..." text now, because the decimation below blocks the UI
            // thread.
            statusStrip1.Refresh();

            try
            {
                // Returning here still runs the finally block, which puts the status text back to
                // "Ready".
                if (pcmData == null) return;
                // The invariant culture keeps the decimal point fixed: 44100 becomes "44.10 kHz".
                tsSampleRate.Text = string.Format(CultureInfo.InvariantCulture, "{0:0.00} kHz", sampleRate / 1000.0);

                GraphPane pane = zedGraphControl1.GraphPane;
                // Every redraw rebuilds the curves from scratch, so old curves are removed first.
                pane.CurveList.Clear();
                cursorLine.ReDraw(false);
                double totalTime = TotalTime;
                // This is seconds per stored value, not per sample frame: at 44100 Hz stereo it is
                // 1/88200 s, so the indices below address the interleaved store directly.
                double timePerSample = totalTime / pcmData.Count;

                var xAxisScale = pane.XAxis.Scale;

                // xAxisScale is the same Scale object, so the index calculation below sees these
                // new limits.
                pane.XAxis.Scale.Min = min;
                pane.XAxis.Scale.Max = max;

                Color lightRed = Color.FromArgb(200, 70, 70, 70);
                Color lightTeal = Color.FromArgb(200, 140, 140, 140);
                Color lightBlue = Color.FromArgb(200, 70, 70, 120);

                // The horizontal scroll bar spans the whole file, from 0 to its total length.
                zedGraphControl1.ScrollMaxX = totalTime;
                zedGraphControl1.ScrollMinX = 0;

                // Converts the visible time range into stored-value indices: at 44100 Hz mono, a
                // view of 1 s to 2 s gives start 44100 and stop 88200, 44101 visible values.
                int visibleSampleStart = (int)Math.Round(xAxisScale.Min / timePerSample);
                int visibleSampleStop = (int)Math.Round(xAxisScale.Max / timePerSample);
                int totalVisibleSamples = visibleSampleStop - visibleSampleStart + 1;

                // An empty or inverted range has nothing to draw.
                if (totalVisibleSamples <= 0)
                    return;

                SetAllTimeInfo();

                // Sample view plots the stored values themselves instead of decimated min/max
                // pairs.
                if (sampleView)
                {
                    if (breakProcess) return;
                    
                    // One time per index from start up to but not including stop, spaced by
                    // timePerSample, one for each value GetRangeToDouble returns.
                    var time = Enumerable.Range(visibleSampleStart, visibleSampleStop - visibleSampleStart).Select(x => x * timePerSample).ToArray();
                    var sample = pcmData.GetRangeToDouble(visibleSampleStart, visibleSampleStop);

                    // When less than 80 ms is visible, each sample gets a small dot so the
                    // individual values can be seen.
                    if ((max - min) < 0.08)
                    {
                        var curve = pane.AddCurve(null, time, sample, lightBlue, SymbolType.Circle);
                        var fill = new Fill(Color.Blue);
                        curve.Symbol.Size = 1.5F; 
                        curve.Symbol.Fill = fill;
                    }
                    else
                    {
                        pane.AddCurve(null, time, sample, lightBlue, SymbolType.None);
                    }
                    
                    tsGraphView.Text = "Sample";
                }
                else
                {
                    if (breakProcess) return;

                    // The label follows whichever of the three graph menu items is checked; the
                    // menu handlers keep exactly one checked.
                    if (mnuRmsPeak.Checked) tsGraphView.Text = "RMS + Peak";
                    if (mnuRms.Checked) tsGraphView.Text = "RMS";
                    if (mnuPeak.Checked) tsGraphView.Text = "Peak";

                    List<MinMxPoint> peak;
                    List<MinMxPoint> rms;
                    double[] timeData;

                    // cache the rms and peak so that we dont have to recalculate everytime
                    if (visibleSampleStart == 0 && visibleSampleStop == pcmData.Count && rmsSave != null && peakSave != null)
                    {
                        rms = rmsSave;
                        peak = peakSave;
                        timeData = timeSave;
                    }
                    else
                    {
                        // totalDisplayLength is the visible span in seconds, recomputed from the
                        // rounded indices.
                        double totalDisplayLength = (visibleSampleStop - visibleSampleStart)*timePerSample;
                        // Stored values per output bucket, by integer division: 441000 visible
                        // values with 2000 points give 220 per bucket; when fewer values than
                        // points are visible the result is 0, and Math.Max raises it to 1.
                        int sampleRelationship = (visibleSampleStop - visibleSampleStart) / dataPointsToShow;

                        // Decimate fills peak and rms with one min/max pair per bucket, in
                        // matching order.
                        pcmData.Decimate(Math.Max(sampleRelationship, 1), visibleSampleStart, visibleSampleStop, out peak, out rms);

                        int pcmPoints = peak.Count;
                        // timePerSample is reused here as the spacing between decimated points, so
                        // that they spread evenly across the visible span starting at the axis
                        // minimum.
                        timePerSample = totalDisplayLength/pcmPoints;

                        timeData = Enumerable.Range(0, pcmPoints).Select(i => pane.XAxis.Scale.Min + i * timePerSample).ToArray();
                        // Only a full-file decimation is cached, because only that range can be
                        // matched by the cache check above.
                        if (visibleSampleStart == 0 && visibleSampleStop == pcmData.Count)
                        {
                            rmsSave = rms;
                            peakSave = peak;
                            timeSave = timeData;
                        }
                    }

                    // RMS and peak are added as separate curves so the graph menu can show either
                    // one or both.
                    if (mnuRms.Checked || mnuRmsPeak.Checked)
                        AddCurve(pane, lightTeal, rms, timeData);

                    if (mnuPeak.Checked || mnuRmsPeak.Checked)
                        AddCurve(pane, lightRed, peak, timeData);
                }

                // If a new load began while this method was working, the axis recalculation and
                // repaint are skipped.
                if (breakProcess) return;

                // AxisChange recomputes the axis layout for the new curves and Invalidate
                // schedules the repaint.
                zedGraphControl1.AxisChange();
                zedGraphControl1.Invalidate();
            }
            catch (Exception ex)
            {
                // Drawing errors are reported in a dialog instead of propagating out of the event
                // handler that started the redraw.
                MessageBox.Show(ex.Message, "Sound editor error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Also reached by the early returns above.
                tsStatusbar.Text = "Ready";
            }
        }

        /// <summary>
        /// With a selection, the status bar shows its start, length and end; without one, it shows
        /// the cursor position, zero length and end, and the total length. The total length label
        /// is refreshed only in the no-selection branch.
        /// </summary>
        private void SetAllTimeInfo()
        {
            var selection = graphSelection.GetSelection();
            if (graphSelection.IsSelection())
            {
                tsPosition.Text = GetFormattedTimeString(selection.Min);
                tvLength.Text = GetFormattedTimeString(selection.Max - selection.Min);
                tsStopTime.Text = GetFormattedTimeString(selection.Max);
            }
            else
            {
                tsStopTime.Text = GetFormattedTimeString(0);
                tvLength.Text = GetFormattedTimeString(0);
                tsPosition.Text = GetFormattedTimeString(cursorLine.Position);
                tsTotalLength.Text = GetFormattedTimeString(TotalTime);
            }
        }

        /// <summary>
        /// Keeps the status bar time fields in step whenever GraphSelection reports that the
        /// selection has changed.
        /// </summary>
        private void graphSelection_OnSelectionChange()
        {
            SetAllTimeInfo();
        }

        /// <summary>
        /// Builds one line that zigzags through each bucket's min and max: two points are added per
        /// X value, so the line draws a vertical bar for every bucket plus a joining segment to the
        /// next. timeData and the list must line up index for index, and both must hold at least
        /// one entry.
        /// </summary>
        private static void AddCurve(GraphPane pane, Color colorRms, List<MinMxPoint> samplesRms, double[] timeData)
        {
            LineItem newMxCurve = new LineItem(string.Empty, new double[] { timeData[0], timeData[0] },
            new double[] { samplesRms[0].Min, samplesRms[0].Max }, colorRms, SymbolType.None);
            newMxCurve.Line.Style = DashStyle.Solid;
            newMxCurve.Line.Width = 1;
            newMxCurve.Line.IsVisible = true;

            for (int i = 1; i < samplesRms.Count; i++)
            {
                var x = timeData[i];
                var min = samplesRms[i].Min;
                var max = samplesRms[i].Max;
                newMxCurve.AddPoint(new PointPair(x, min));
                newMxCurve.AddPoint(new PointPair(x, max));
            }

            pane.CurveList.Add(newMxCurve);
        }

        /// <summary>
        /// Resets the pane and sets its look: a gradient chart fill, dashed grey grids, a fixed Y
        /// range of -1 to 1 and a starting X range of 0 to 10 seconds that the first draw replaces.
        /// </summary>
        private void GraphSetup(GraphPane pane)
        {
            pane.CurveList.Clear();
            pane.GraphObjList.Clear();

            pane.Chart.Border.IsVisible = false;
            pane.Chart.Fill.IsVisible = false;
            pane.Fill.Color = Color.FromArgb(100, Color.LightGray);


            // Set the area to fill
            Color[] colors = new Color[] {
                Color.FromArgb(255, 207, 228, 216),
                Color.FromArgb(255, 175, 211, 189),
                Color.FromArgb(255, 175, 211, 189)
            };
            float[] positions = new float[] { 0.0F, 0.5F, 1.0F };
            // Three colour stops at 0, 0.5 and 1 with an angle of 90 make a vertical gradient
            // across the chart area.
            pane.Chart.Fill = new Fill(colors, positions, 90);

            // ZedGraph's own wheel zoom changes the range by half of its width per step.
            zedGraphControl1.ZoomStepFraction = 0.5;

            // offset
            pane.Margin.All = 0.0F;
            pane.Title.IsVisible = true;
            pane.Title.Text = " ";
            pane.Title.FontSpec.Size = 8.0F;

            pane.XAxis.IsVisible = false;

            // Fixed scales
            pane.YAxis.Scale.Min = -1;
            pane.YAxis.Scale.Max = 1;
            pane.XAxis.Scale.Min = 0;
            pane.XAxis.Scale.Max = 10;


            //format y
            pane.YAxis.IsVisible = true;
            pane.YAxis.Title.IsVisible = true;
            pane.YAxis.Title.Text = " ";
            pane.YAxis.Title.FontSpec.Size = 2.0F;
            pane.YAxis.MajorGrid.Color = Color.FromArgb(200, Color.Gray);
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.DashOff = 1.0F;
            pane.YAxis.MajorGrid.DashOn = 1.0F;
            pane.YAxis.MinorGrid.IsVisible = false;
            pane.YAxis.MinorTic.IsAllTics = false;
            pane.YAxis.MajorTic.IsAllTics = false;

            //format x
            pane.XAxis.Type = AxisType.Linear;
            pane.XAxis.IsVisible = true;
            pane.XAxis.Title.IsVisible = true;
            pane.XAxis.Title.Text = " ";
            pane.XAxis.Title.FontSpec.Size = 2.0F;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.XAxis.MajorTic.IsOutside = true;
            pane.XAxis.MajorTic.IsOpposite = false;
            pane.XAxis.MajorTic.IsInside = false;

            pane.XAxis.MajorGrid.DashOff = 1.0F;
            pane.XAxis.MajorGrid.DashOn = 1.0F;
            pane.XAxis.MajorGrid.Color = Color.FromArgb(200, Color.Gray);

            pane.XAxis.MinorTic.IsOpposite = false;
            pane.XAxis.MinorTic.IsOutside = true;
            pane.XAxis.MinorTic.IsInside = false;

            pane.XAxis.Scale.FontSpec.Size = 12;
            pane.YAxis.Scale.FontSpec.Size = 12;

            // The last X label is skipped, so the right-hand edge of the scale carries no label.
            pane.XAxis.Scale.IsSkipLastLabel = true;


            //
            // Y2 axis
            //
            pane.Y2Axis.IsVisible = true;
            pane.Y2Axis.MajorTic.IsAllTics = false;
            pane.Y2Axis.Title.IsVisible = true;
            pane.Y2Axis.Scale.IsVisible = false;
            pane.Y2Axis.Scale.FontSpec.Size = 4f;
            pane.Y2Axis.MinorTic.IsAllTics = false;
            pane.Y2Axis.MajorGrid.IsZeroLine = false;
            pane.Y2Axis.Title.Text = " ";
        }

        /// <summary>
        /// Normalize volume on selection. Displays busy cursor.
        /// </summary>
        private void btnNormalize_Click(object sender, EventArgs e)
        {
            // Does nothing without a selection or on empty data. The selection is scaled so that
            // the value GetMax returns becomes 0.8: a maximum of 0.4 gives a multiplier of 2. A
            // maximum of 0 means all-zero samples, and dividing by it is avoided by skipping the
            // edit.
            Cursor = Cursors.WaitCursor;
            try
            {
                if (!graphSelection.IsSelection()) return;
                if (pcmData.Count == 0) return;

                double expectedMax = 0.8;

                int start;
                int stop;
                GetSelectionOrView(out start, out stop);

                double max = pcmData.GetMax(start, stop);
                if (max != 0)
                {
                    double multiplier = expectedMax / max;
                    pcmData.Multiply(start, stop, multiplier);
                    isChanged = true;
                    UpdateGraph(DataPointsToShowNormal);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void frmViewer_Shown(object sender, EventArgs e)
        {
            // The pane is set up here, after the form is shown, so its final size is known.
            zedGraphControl1.Visible = true;
            BringToFront();
            GraphSetup(zedGraphControl1.GraphPane);
            // If no file has been loaded and no load has started (LoadAndSetup sets the
            // "Loading..." text synchronously), a placeholder of 100 silent samples at 100 Hz, one
            // second, is drawn so the graph has a valid range.
            if (sampleRate == 0 && tsStatusbar.Text != "Loading...")
            {
                short[] demoData = new short[100];
                sampleRate = 100;
                pcmData = new PcmDataStore(new MemoryStorage<short>(demoData));
                UpdateGraph(DataPointsToShowFast);
            }
            zedGraphControl1.Refresh();
            // The caches are cleared because the placeholder draw filled them with curves that
            // must not be reused for a real file.
            rmsSave = null;
            peakSave = null;
        }

        /// <summary>
        /// Remove DC offset. Cannot be undone. Displays busy cursor.
        /// </summary>
        private void btnRemoveDcOffset_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                pcmData.RemoveDcOffset();
                isChanged = true;
                UpdateGraph(DataPointsToShowNormal);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Wheel zoom on the Y axis applies only while Ctrl is held; KeyDown disables ZedGraph's
        /// own wheel zoom for that time, so the two do not both respond to the same wheel movement.
        /// </summary>
        private void zedGraphControl1_MouseWheel(object sender, MouseEventArgs e)
        {
            if (controlKey)
            {
                // One wheel notch is 120. Each notch up halves the range (0.25 for two); each notch
                // down doubles it. Deltas smaller than 120 round to 0 and do nothing.
                int zoom = e.Delta / 120;

                // positive values: zooming in (holding ctrl down)
                if (zoom > 0)
                    ZoomYGraph(Math.Pow(0.5, zoom));

                // negative values: zooming out (holding ctrl down)
                if (zoom < 0)
                    ZoomYGraph(Math.Pow(2, Math.Abs(zoom)));
            }
        }

        /// <summary>
        /// X-axis formatting for sub units and proper rounding
        /// If val is zero, return an empty string to suppress the tic label
        /// </summary>
        string XAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // NaN label values produce an empty label instead of a formatted time.
            if (Double.IsNaN(val)) return "";
            string strTime = GetFormattedTimeString(val);
            if (val == 0) strTime = "";
            return strTime;
        }

        /// <summary>
        /// With Ctrl held the button halves the Y range; otherwise it halves the X range.
        /// </summary>
        private void zoomIn_Click(object sender, EventArgs e)
        {
            if (controlKey)
                ZoomYGraph(0.5);
            else
                ZoomXGraph(0.5);
        }
        
        /// <summary>
        /// With Ctrl held the button doubles the Y range; otherwise it doubles the X range.
        /// </summary>
        private void zoomOut_Click(object sender, EventArgs e)
        {
            if (controlKey)
                ZoomYGraph(2);
            else
                ZoomXGraph(2);
        }

        /// <summary>
        /// Zoom out / Zoom in along Y-axis
        /// </summary>
        /// <param name="factor">Less than 1 = zoom in. More than 1 = zoom out</param>
        private void ZoomYGraph(double factor)
        {
            // Both Y bounds are scaled about zero, so a symmetric range stays symmetric: plus or
            // minus 0.25 times 2 gives plus or minus 0.5. Zooming out past 1 snaps back to the
            // full -1 to 1 range.
            if (!toolStrip1.Enabled) return;

            GraphPane pane = zedGraphControl1.GraphPane;

            pane.YAxis.Scale.Max *= factor;
            pane.YAxis.Scale.Min *= factor;

            if (pane.YAxis.Scale.Max > 1)
            {
                pane.YAxis.Scale.Max = 1;
                pane.YAxis.Scale.Min = -1;
            }

            UpdateGraph(DataPointsToShowNormal);
        }

        /// <summary>
        /// Zoom out / Zoom in along X-axis
        /// </summary>
        /// <param name="factor">Less than 1 = zoom in. More than 1 = zoom out</param>
        private void ZoomXGraph(double factor)
        {
            // Both X bounds are scaled about time zero, not about the centre of the view: a view
            // of 4 to 6 s times 0.5 becomes 2 to 3 s. Zooming out when the whole file is already
            // visible returns without redrawing; a result past either end of the file resets to
            // the full length.
            if (!toolStrip1.Enabled) return;

            GraphPane pane = zedGraphControl1.GraphPane;
            double total = TotalTime;

            if (pane.XAxis.Scale.Max >= total && pane.XAxis.Scale.Min <= 0 && factor > 1)
                return;

            pane.XAxis.Scale.Max *= factor;
            pane.XAxis.Scale.Min *= factor;

            if (pane.XAxis.Scale.Max > total)
            {
                pane.XAxis.Scale.Max = total;
                pane.XAxis.Scale.Min = 0;
            }

            if (pane.XAxis.Scale.Min < 0)
            {
                pane.XAxis.Scale.Max = total;
                pane.XAxis.Scale.Min = 0;
            }

            UpdateGraph(DataPointsToShowNormal);
        }

        /// <summary>
        /// Handles two kinds of ZedGraph zoom. A drag zoom either becomes a selection (auto zoom
        /// off) or keeps the zoom and selects the visible range (auto zoom on). A wheel zoom is
        /// undone and replaced by the form's own step about the mouse position.
        /// </summary>
        private void zedGraphControl1_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            if (!toolStrip1.Enabled) return;

            var pane = zedGraphControl1.GraphPane;

            if (newState.Type == ZoomState.StateType.Zoom)
            {
                // Zoom to selection
                if (!mnuZoomInOnSelection.Checked)
                {
                    // The first event carries no oldState: the dragged range is saved and the zoom
                    // is undone, so the view does not change. When the event arrives again with an
                    // oldState, the saved range becomes the selection, snapped to sample
                    // boundaries.
                    if (oldState == null)
                    {
                        zoomMax = pane.XAxis.Scale.Max;
                        zoomMin = pane.XAxis.Scale.Min;
                        zedGraphControl1.ZoomOut(pane);
                    }
                    else
                    {
                        graphSelection.SetSelection(RoundToNearestSample(zoomMin), RoundToNearestSample(zoomMax));
                    }
                }
                else
                {
                    graphSelection.SetSelection(RoundToNearestSample(pane.XAxis.Scale.Min), RoundToNearestSample(pane.XAxis.Scale.Max));
                }

                // The cursor line moves to the start of the new selection.
                cursorLine.DrawTimeLine(graphSelection.GetSelection().Min, true);
            }

            if (newState.Type == ZoomState.StateType.WheelZoom)
            {
                var currentMin = pane.XAxis.Scale.Min;
                var currentMax = pane.XAxis.Scale.Max;

                // First event of a wheel step: save the range ZedGraph produced, undo it with
                // ZoomOut, and return; the following event sees zoomRestart set and does the
                // actual zoom.
                if (!zoomRestart)
                {
                    zoomMax = pane.XAxis.Scale.Max;
                    zoomMin = pane.XAxis.Scale.Min;

                    zoomRestart = true;
                    zedGraphControl1.ZoomOut(pane);
                    return;
                }
                else
                {
                    zoomRestart = false;
                }


                bool zoomOut = false;
                // After the undo, current is the range before the wheel step. zoomOut is true when
                // that range is wider than the one ZedGraph produced.
                if (currentMax - currentMin > zoomMax - zoomMin)
                {
                    zoomOut = true;
                }

                // If the whole file is already visible and zoomOut is false, there is nothing to
                // widen, so the view is left as it is.
                if (pane.XAxis.Scale.Max >= TotalTime && pane.XAxis.Scale.Min <= 0 && !zoomOut)
                {
                    return;
                }


                // With zoomOut set, each edge moves halfway toward the mouse, halving the width: 0
                // to 10 s with the mouse at 4 becomes 2 to 7. Otherwise each edge moves away by
                // twice its distance from the mouse: 2 to 7 with the mouse at 4 becomes -2 to 13,
                // which UpdateGraph clamps to the file.
                if (zoomOut)
                {
                    pane.XAxis.Scale.Max -= (currentMax - currentMouseXPos) * 0.5;
                    pane.XAxis.Scale.Min -= (currentMin - currentMouseXPos) * 0.5;
                }
                else
                {
                    pane.XAxis.Scale.Max += (currentMax - currentMouseXPos) * 2;
                    pane.XAxis.Scale.Min += (currentMin - currentMouseXPos) * 2;
                }
            }

            // Every zoom type ends with an axis recalculation and a redraw at normal density.
            zedGraphControl1.AxisChange();
            UpdateGraph(DataPointsToShowNormal);

            if (newState.Type == ZoomState.StateType.Pan)
            {
                sender.Invalidate();
            }
        }

        /// <summary>
        /// Clamps the X range to the file before drawing. A span over 0.75 s uses the decimated
        /// RMS/peak view and a span of 0.75 s or less uses the per-sample view: a 0.5 s span shows
        /// individual samples.
        /// </summary>
        private void UpdateGraph(int dataPoints = DataPointsToShowNormal)
        {
            if (!toolStrip1.Enabled) return;
            GraphPane pane = zedGraphControl1.GraphPane;
            double totalTime = TotalTime;
            if (pane.XAxis.Scale.Min < 0) pane.XAxis.Scale.Min = 0;
            if (pane.XAxis.Scale.Max > totalTime) pane.XAxis.Scale.Max = totalTime;
            
            if (pane.XAxis.Scale.Max - pane.XAxis.Scale.Min > 0.75)
            {
                DisplayWaveGraph(pane.XAxis.Scale.Min, pane.XAxis.Scale.Max, dataPoints, false);
            }
            else if (pane.XAxis.Scale.Max - pane.XAxis.Scale.Min <= 0.75)
            {
                DisplayWaveGraph(pane.XAxis.Scale.Min, pane.XAxis.Scale.Max, dataPoints, true);
            }
        }

        /// <summary>
        /// Removes the first context-menu item whose Tag equals text, then stops; if no item
        /// matches, the menu is left unchanged.
        /// </summary>
        private static void RemoveMenu(ContextMenuStrip menuStrip, string text)
        {
            for (int i = 0; i < menuStrip.Items.Count; i++)
            {
                if ((string)menuStrip.Items[i].Tag == text)
                {
                    menuStrip.Items.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Four of the entries that ZedGraph adds to its context menu are removed, each picked out
        /// by its tag.
        /// </summary>
        private void zedGraphControl1_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            RemoveMenu(menuStrip, "copy");
            RemoveMenu(menuStrip, "print");
            RemoveMenu(menuStrip, "set_default");
            RemoveMenu(menuStrip, "page_setup");
        }
                
        /// <summary>
        /// Restores the Y range to -1 to 1 and the X range to the whole file, then redraws.
        /// </summary>
        private void btnDefaultScale_Click(object sender, EventArgs e)
        {
            GraphPane pane = zedGraphControl1.GraphPane;
            pane.YAxis.Scale.Max = 1;
            pane.YAxis.Scale.Min = -1;
            double max = TotalTime;
            pane.XAxis.Scale.Max = max;
            pane.XAxis.Scale.Min = 0;
            UpdateGraph(DataPointsToShowNormal);
        }

        /// <summary>
        /// Returns the start and stop slider position. Or start and end of view.
        /// </summary>
        /// <remarks>
        /// Time is rounded to nearest value based on sample rate
        /// </remarks>
        private void GetSelectionOrView(out int start, out int stop)
        {
            // Converts the selection's start and end times into stored-value indices; callers
            // check IsSelection before relying on the result.
            var selection = graphSelection.GetSelection();
            start = GetSamplePosFromTime(selection.Min);
            stop = GetSamplePosFromTime(selection.Max);
        }

        /// <summary>
        /// Returns the grid sampleposition based on time.
        /// </summary>
        private int GetSamplePosFromTime(double time)
        {
            // Divides by the same seconds-per-stored-value that DisplayWaveGraph uses, so the
            // result is an index into the interleaved store: 1 s at 44100 Hz stereo gives 88200.
            double timePerSample = TotalTime / pcmData.Count;
            return (int)Math.Round(time / timePerSample);
        }

        /// <summary>
        /// Replaced selected area with silence
        /// </summary>
        private void btnInsertSilence_Click(object sender, EventArgs e)
        {
            if (!graphSelection.IsSelection()) return;

            int start;
            int stop;
            GetSelectionOrView(out start, out stop);

            // Multiplying by 0 sets every value in the range to silence.
            pcmData.Multiply(start, stop, 0);
            isChanged = true;
            UpdateGraph(DataPointsToShowNormal);
        }

        /// <summary>
        /// Increase volume of selection
        /// </summary>
        private void btnIncreaseVolume_Click(object sender, EventArgs e)
        {
            if (!graphSelection.IsSelection()) return;

            int start;
            int stop;
            GetSelectionOrView(out start, out stop);

            // A gain of 1.25 applied to the selected range.
            pcmData.Multiply(start, stop, 1.25);
            isChanged = true;
            UpdateGraph(DataPointsToShowNormal);
        }

        /// <summary>
        /// Decrease volume of selection
        /// </summary>
        private void btnDecreaseVolume_Click(object sender, EventArgs e)
        {
            if (!graphSelection.IsSelection()) return;

            int start;
            int stop;
            GetSelectionOrView(out start, out stop);

            // 0.8 is the reciprocal of 1.25, so one decrease cancels one increase in the
            // arithmetic.
            pcmData.Multiply(start, stop, 0.8);
            isChanged = true;
            UpdateGraph(DataPointsToShowNormal);
        }

        /// <summary>
        /// Removes selected area from pcmData. Displays busy cursor when working.
        /// </summary>
        private void btnRemoveSegment_Click(object sender, EventArgs e)
        {
            // Everything except the selected range is copied into new disk storage; the writer is
            // closed before the new store is built on that storage, and the old store is disposed
            // only after the copy. The selection is removed because its times no longer match the
            // shortened data.
            if (!graphSelection.IsSelection()) return;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                int start;
                int stop;
                GetSelectionOrView(out start, out stop);

                DiskStorage<short> diskStorage = new DiskStorage<short>();
                using (var writer = diskStorage.GetWriteStream())
                {
                    pcmData.RemoveRange(start, stop, writer);
                }
                pcmData.Dispose();
                pcmData = new PcmDataStore(diskStorage);

                graphSelection.RemoveSelection();
                isChanged = true;
                UpdateGraph(DataPointsToShowNormal);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Removes data that is not selected. Displays busy cursor when working. 
        /// </summary>
        private void btnTrim_Click(object sender, EventArgs e)
        {
            // Keeps only the selected range by writing it into new disk storage and swapping
            // stores as in the cut. The X axis is then reset to the full new length, since the old
            // view range may lie past the end.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                if (!graphSelection.IsSelection()) return;

                GraphPane pane = zedGraphControl1.GraphPane;

                int start;
                int stop;
                GetSelectionOrView(out start, out stop);

                DiskStorage<short> diskStorage = new DiskStorage<short>();
                using (var writer = diskStorage.GetWriteStream())
                {
                    pcmData.Trim(start, stop, writer);
                }
                pcmData.Dispose();
                pcmData = new PcmDataStore(diskStorage);

                double totalTime = TotalTime;

                pane.XAxis.Scale.Min = 0;
                pane.XAxis.Scale.Max = totalTime;
                graphSelection.RemoveSelection();
                isChanged = true;
                UpdateGraph(DataPointsToShowNormal);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void frmViewer_KeyDown(object sender, KeyEventArgs e)
        {
            // While Ctrl is down, ZedGraph's wheel zoom is disabled so that
            // zedGraphControl1_MouseWheel can zoom the Y axis instead.
            if (e.KeyCode == Keys.ControlKey)
            {
                controlKey = true;
                zedGraphControl1.IsEnableWheelZoom = false;
            }

            if (e.KeyCode == Keys.Escape)
            {
                // Escape closes the form; FormClosing can still cancel the close when there are
                // unsaved changes.
                Close();
            }
        }

        private void frmViewer_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key release resets the Ctrl state, not only the release of Ctrl.
            controlKey = false;
            zedGraphControl1.IsEnableWheelZoom = true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // FilterIndex is 1-based: 1 is mp3 at the default rate, 2 to 4 choose 64, 128 and 160
            // kbit/s, 5 is wav and 6 is flac.
            saveFileDialog1.Filter = "Mp3 file(default)|*.mp3|Mp3 file(64 kbit / s)|*.mp3|Mp3 file (128 kbit/s)|*.mp3|Mp3 file (160 kbit/s)|*.mp3|Wav file|*.wav|Flac file|*.flac";
            saveFileDialog1.DefaultExt = ".mp3";

            if (!string.IsNullOrEmpty(currentFilename))
            {
                saveFileDialog1.InitialDirectory = Path.GetDirectoryName(currentFilename);
            }

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The output format is chosen from the file name's extension; the filter index
                // only sets the mp3 bit rate.
                if (Path.GetExtension(saveFileDialog1.FileName).ToLower() == ".mp3")
                {
                    // The default mp3 rate is the source bit rate in kbit/s when it is known, so
                    // 192000 bit/s becomes 192; otherwise 128.
                    int quality = 128;
                    if (bitrate > 0)
                    {
                        quality = bitrate / 1000;
                    }

                    if (saveFileDialog1.FilterIndex == 2) quality = 64;
                    if (saveFileDialog1.FilterIndex == 3) quality = 128;
                    if (saveFileDialog1.FilterIndex == 4) quality = 160;


                    // The read stream over pcmData is the source of the samples that SaveToMp3
                    // encodes, together with the stored channel count and sample rate.
                    using (Stream writer = pcmData.GetReadStream())
                    {
                        AudioHelper.SaveToMp3(saveFileDialog1.FileName, new Mp3AudioInfo {
                            Channels = channels,
                            MP3BitRate = quality, 
                            Samplerate = sampleRate 
                        }, writer);
                    }
                    // After a successful save the data counts as unchanged, and the saved file
                    // becomes the current file for the title and the next dialog's folder.
                    isChanged = false;
                    currentFilename = saveFileDialog1.FileName;
                }
                else if (Path.GetExtension(saveFileDialog1.FileName).ToLower() == ".wav")
                {
                    using (Stream writer = pcmData.GetReadStream())
                        AudioHelper.SaveToWav(saveFileDialog1.FileName, new WavAudioInfo {
                            Channels = channels, 
                            Samplerate = sampleRate 
                        }, writer);
                    isChanged = false;
                    currentFilename = saveFileDialog1.FileName;
                }

                if (Path.GetExtension(saveFileDialog1.FileName).ToLower() == ".flac")
                {
                    using (Stream writer = pcmData.GetReadStream())
                    {
                        AudioHelper.SaveToFlac(saveFileDialog1.FileName, new WavAudioInfo {
                            Channels = channels,
                            Samplerate = sampleRate 
                        }, writer);
                    }

                    isChanged = false;
                    currentFilename = saveFileDialog1.FileName;
                }

                Text = "Sound Editor - " + currentFilename;
            }
        }

        private void UpdatePlayStatusText()
        {
            if (player != null)
                tsStatusbar.Text = this.player.Status.ToString();
        }


        /// <summary>
        /// The read stream handed to the current PcmPlayer; a new one is opened for every fresh
        /// playback.
        /// </summary>
        private Stream globalPlaybackStream;

        private void btnPlay_Click(object sender, EventArgs e)
        {
            // An existing player that is not playing, for example one that is paused, is resumed;
            // one that is playing is stopped and discarded so that playback restarts from the
            // current selection or cursor.
            if (player != null)
            {
               if (player.Status != PlaybackStatus.Playing)
               {
                    player.Play();
                    UpdatePlayStatusText();
                    return;
               }
               player.Stop();
               player.Dispose();
            }

            int start;
            int stop;
            // With a selection, playback starts at its start; without one it runs from the cursor
            // to the end of the file, and nothing happens when the cursor is already at the end.
            if (graphSelection.IsSelection())
            {
                GetSelectionOrView(out start, out stop);
                startPlayPosition = graphSelection.GetSelection().Min;
            }
            else
            {
                startPlayPosition = cursorLine.Position;
                start = GetSamplePosFromTime(startPlayPosition);
                stop = GetSamplePosFromTime(TotalTime);
                if ((stop - start) <= 0) return;
            }

            try
            {
                globalPlaybackStream = this.pcmData.GetReadStream();
                // Each stored value is a 16-bit short, two bytes, so index 44100 starts reading at
                // byte 88200. The end of a selection is enforced by UpdatePlayTimeInfo, which
                // stops the player once the position passes it.
                globalPlaybackStream.Position = start * 2;

                player = new PcmPlayer(globalPlaybackStream, sampleRate, channels);
                player.OnPlaybackStopped += player_OnPlaybackStopped;
                player.OnCurrentPosition += player_OnCurrentPosition;
                player.Play();
                UpdatePlayStatusText();
            }
            catch
            {
                MessageBox.Show("Unable to play sound!", "Play error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Invoke moves the update onto the UI thread. Both catch blocks swallow errors, for
        /// example when the form is already closing, so none of them reaches the player.
        /// </summary>
        void player_OnCurrentPosition(long sample)
        {
            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        UpdatePlayTimeInfo();
                    }
                    catch
                    {

                    }
                }));
            }
            catch
            {
            }
        }

        void player_OnPlaybackStopped()
        {
            PlayerStopped();
        }

        /// <summary>
        /// Moves the cursor back to the selection start, or to 0 without a selection, refreshes the
        /// status bar, then disposes the player and clears the field so the next Play creates a new
        /// one.
        /// </summary>
        private void PlayerStopped()
        {

            if (graphSelection.IsSelection())
            {
                UpdatePlayTimeInfo();
                cursorLine.DrawTimeLine(graphSelection.GetSelection().Min, true);
            }
            else
            {
                cursorLine.DrawTimeLine(0, true);
                tsPosition.Text = "00:00:00";
            }
            tsStatusbar.Text = "Ready";
            SetAllTimeInfo();

            player.Dispose();
            player = null;
            zedGraphControl1.Invalidate();
        }

        private void btnStopPlaying_Click(object sender, EventArgs e)
        {
            StopPlayer();
        }

        /// <summary>
        /// Only stops the player; disposal is left to PlayerStopped, which the player's
        /// OnPlaybackStopped event calls. The cursor line jumps back to the start right away.
        /// </summary>
        private void StopPlayer()
        {
            if (player != null)
            {
                player.Stop();
            }
            cursorLine.DrawTimeLine(0, true);
        }

        private void UpdatePlayTimeInfo()
        {
            if (player != null)
            {
                // Once playback passes the end of the selection the player is stopped, and the
                // shown position is held at that end instead of running past it.
                double currentPos = GetPlayerPosition();

                if (graphSelection.IsSelection())
                {
                    if (currentPos > graphSelection.GetSelection().Max)
                        StopPlayer();

                    var max = graphSelection.GetSelection().Max;
                    if (currentPos > graphSelection.GetSelection().Max)
                        currentPos = max;
                }

                string sTime = GetFormattedTimeString(currentPos);

                tsPosition.Text = sTime;
                cursorLine.DrawTimeLine(currentPos, true);

                GraphPane pane = zedGraphControl1.GraphPane;
                double currentMax = pane.XAxis.Scale.Max;
                // When the play position moves past the right edge of the view, the view is
                // shifted one width to the right so the cursor stays visible.
                if (currentPos > currentMax && currentPos < TotalTime)
                {
                    ScrollLeft();
                }
            }
        }

        private double GetPlayerPosition()
        {
            // GetPosition is divided by 2 bytes per value, then by the sample rate, then by 2
            // again for stereo: 176400 bytes at 44100 Hz stereo give 88200 values, 2, then 1
            // second, to which the start time is added. The result is capped at the file length.
            double currentPos = ((double)(player.GetPosition() / 2)) / sampleRate;
            if (channels == 2)
                currentPos /= 2;
            currentPos += startPlayPosition;
            if (currentPos > TotalTime)
                currentPos = TotalTime;
            return currentPos;
        }

        private static string GetFormattedTimeString(double time)
        {
            // Times under one hour are formatted as mm:ss.fff and longer ones as h:mm:ss.fff: 75.5
            // s gives "01:15.500" and 3725.25 s gives "1:02:05.250". Minutes run only 0 to 59
            // because hours are shown separately.
            TimeSpan tspan = TimeSpan.FromMilliseconds(time * 1000);
            // format string
            string sTime = "{0:00}:{1:00}.{2:" + new string('0', 3) + "}";
            if (tspan.Hours > 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:0}:{1:00}:{2:00}.{3:000}", tspan.Hours, tspan.Minutes, tspan.Seconds, tspan.Milliseconds);
            }
            else
                return string.Format(CultureInfo.InvariantCulture, sTime, tspan.Minutes, tspan.Seconds, tspan.Milliseconds);
        }

        private void btnSaveAsWav_Click(object sender, EventArgs e)
        {
        }

        private void frmViewer_KeyPress(object sender, KeyPressEventArgs e)
        {

            // '+' and '-' let ZedGraph halve or double the X range, after which UpdateGraph clamps
            // the range to the file and redraws.
            if (e.KeyChar == '+')
            {
                zedGraphControl1.ZoomPane(zedGraphControl1.GraphPane, 0.5, new PointF(), false);
                UpdateGraph(DataPointsToShowNormal);
            }

            if (e.KeyChar == '-')
            {
                zedGraphControl1.ZoomPane(zedGraphControl1.GraphPane, 2, new PointF(), false);
                UpdateGraph(DataPointsToShowNormal);
            }

            // 'r' in either case resets both axes, the same as the reset-scale button.
            if (e.KeyChar == 'r' || e.KeyChar == 'R')
            {
                btnDefaultScale_Click(this, null);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl with the numeric keypad plus or minus zooms the Y axis. Returning true marks
            // the key as handled, so it is not also processed as a keypress.
            if (keyData == (Keys.Add | Keys.Control))
            {
                ZoomYGraph(0.5);
                return true;
            }

            if (keyData == (Keys.Subtract | Keys.Control))
            {
                ZoomYGraph(2);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            if (player != null)
            {
                // Pausing keeps the player, so the next Play resumes it instead of starting over.
                player.Pause();
                UpdatePlayStatusText();
            }
        }

        private void zedGraphControl1_ScrollDoneEvent(ZedGraphControl sender, ScrollBar scrollBar, ZoomState oldState, ZoomState newState)
        {
            // When scrolling ends, the view is redrawn at full density after the cheaper redraws
            // made while the thumb was being dragged.
            UpdateGraph();
        }

        private bool zedGraphControl1_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            // Pressing the mouse always stops playback. Away from a selection edge it clears the
            // selection and moves the cursor; on an edge it starts a resize. Returning false lets
            // ZedGraph carry on with its own mouse handling.
            IsBeginResize = false;
            StopPlayer();
            if (!IsResizing)
            {
                graphSelection.RemoveSelection();
                SetCursorFromMouseCoords(e);
            }
            else
            {
                IsBeginResize = true;
                SetResizeCursor();
            }
            return false;
        }

        private void SetCursorFromMouseCoords(MouseEventArgs e)
        {
            double x, y;
            GetPosFromScreenCoords(e.X, e.Y, out x, out y);
            // The clicked time is snapped to a sample boundary before the cursor line is drawn
            // there.
            x = RoundToNearestSample(x);
            cursorLine.DrawTimeLine(x, true);
            SetAllTimeInfo();

            zedGraphControl1.Refresh();
        }


        private double RoundToNearestSample(double x)
        {
            double sampleLength = 1.0 / sampleRate;
            // Snaps a time to the nearest sample frame, using decimal arithmetic for the division.
            // At 44100 Hz, 0.5000113 s is 22050.498 frames, which rounds to 22050 and gives
            // exactly 0.5 s; exact halves round away from zero.
            return (double)Math.Round((decimal)x / (decimal)sampleLength, MidpointRounding.AwayFromZero) * sampleLength;
        }

        /// <summary>
        /// Get screen coords from mouse movement and convert to graph scale coords
        /// </summary>
        private void GetPosFromScreenCoords(int xpos, int ypos, out double x, out double y)
        {
            PointF ptF = new PointF(xpos, ypos);
            var pane = this.zedGraphControl1.GraphPane;
            // ReverseTransform maps a pixel position to graph units; a position left of time zero
            // is clamped to 0.
            pane.ReverseTransform(ptF, out x, out y);
            if (x < 0)
                x = 0;
        }

        /// <summary>
        /// Clear selection and display whole waveform
        /// </summary>
        private void zedGraphControl1_DoubleClick(object sender, EventArgs e)
        {
            // A double-click selects the visible range through SelectView and moves the cursor to
            // the start.
            graphSelection.SelectView();
            cursorLine.DrawTimeLine(0f, true);
        }

        private void zedGraphControl1_ScrollEvent(object sender, ScrollEventArgs e)
        {
            // Only thumb dragging redraws on every scroll event, and with fewer points; Update
            // paints right away so the waveform follows the thumb.
            if (e.Type == ScrollEventType.ThumbTrack)
            {
                UpdateGraph(DataPointsToShowFast);
                zedGraphControl1.Update();
            }
        }

        private bool zedGraphControl1_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            // A click without dragging leaves no selection, so the mouse-up just places the cursor
            // where the button was released.
            if (!graphSelection.IsSelection())
            {
                SetCursorFromMouseCoords(e);
            }

            // At the end of an edge drag the cursor line is moved to the new selection start.
            if (IsBeginResize)
            {
                cursorLine.DrawTimeLine(RoundToNearestSample(graphSelection.GetSelection().Min), true);
            }

            IsResizing = false;
            IsBeginResize = false;
            
            // Resize state is cleared and ZedGraph's horizontal zoom and pan are re-enabled,
            // whatever the drag did.
            SetDefaultCursor();
            return false;
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {

        }

        private void ScrollLeft()
        {
            GraphPane pane = zedGraphControl1.GraphPane;
            // Shifts the view right by its own width, limited to what is left of the file, so the
            // width stays the same: 0 to 5 s in a 12 s file becomes 5 to 10, then 7 to 12.
            double scrollWidth = pane.XAxis.Scale.Max - pane.XAxis.Scale.Min;

            double right = TotalTime - pane.XAxis.Scale.Max;
            pane.XAxis.Scale.Max += Math.Min(scrollWidth, right);
            pane.XAxis.Scale.Min += Math.Min(scrollWidth, right);

            UpdateGraph(DataPointsToShowNormal);
        }

        private void zedGraphControl1_MouseMove(object sender, MouseEventArgs e)
        {
            double x, y;
            GetPosFromScreenCoords(e.X, e.Y, out x, out y);
            x = RoundToNearestSample(x);
            currentMouseXPos = x;
            currentMousePos = e.Location;
            // While an edge drag is under way, the chosen edge follows the mouse, and the cursor
            // line follows too as long as the mouse stays inside the selection. Otherwise the
            // mouse position is only checked for hovering over an edge.
            if (IsBeginResize)
            {
                Cursor.Current = Cursors.VSplit;
                if (resizeType == ResizeType.Left)
                {
                    graphSelection.ChangeStartPos(x);
                    zedGraphControl1.Refresh();
                }

                if (resizeType == ResizeType.Right)
                {
                    graphSelection.SetEndPos(x);
                    zedGraphControl1.Refresh();
                }

                if (resizeType == ResizeType.Move)
                {
                    graphSelection.MoveStartPos(x);
                    zedGraphControl1.Refresh();
                }

                if (x <= graphSelection.GetSelection().Max && x >= graphSelection.GetSelection().Min)
                {
                    cursorLine.DrawTimeLine(x, true);
                }
            }
            else
            {
                FindSelectionEdges(e.X, e.Y);
            }
        }

        enum ResizeType
        {
            Left = 0,
            Right = 1,
            Move = 2
        }

        /// <summary>
        /// IsResizing is true while the mouse hovers near a selection edge; IsBeginResize is true
        /// from a mouse press on such an edge until the mouse is released.
        /// </summary>
        bool IsResizing = false;
        bool IsBeginResize = false;
        ResizeType resizeType;

        /// <summary>
        /// Selection bounds are turned into pixel X values and the mouse counts as on an edge when
        /// it is within 5 pixels: with edges at 100 and 300 pixels, a mouse at 103 picks Left. The
        /// left edge is tested first, so it wins when the edges are closer than 10 pixels.
        /// </summary>
        private void FindSelectionEdges(double x, double y)
        {
            GraphPane pane = zedGraphControl1.GraphPane;
            IsResizing = false;
            if (graphSelection.IsSelection())
            {
                DataStore.MinMxPoint selectionMinMax = graphSelection.GetSelection();
                selectionMinMax.Min = pane.XAxis.Scale.Transform(selectionMinMax.Min);
                selectionMinMax.Max = pane.XAxis.Scale.Transform(selectionMinMax.Max);
                if (x > selectionMinMax.Min - 5 && x < selectionMinMax.Min + 5)
                {
                    // left
                    IsResizing = true;
                    resizeType = ResizeType.Left;
                    SetResizeCursor();
                    return;
                }

                if (x > selectionMinMax.Max - 5 && x < selectionMinMax.Max + 5)
                {
                    // right
                    IsResizing = true;
                    resizeType = ResizeType.Right;
                    SetResizeCursor();
                    return;
                }
            }

            Cursor.Current = Cursors.Cross;
            SetDefaultCursor();
        }

        /// <summary>
        /// Turns ZedGraph's horizontal zoom and pan back on; SetResizeCursor turns them off so that
        /// dragging a selection edge does not also zoom or pan the graph.
        /// </summary>
        private void SetDefaultCursor()
        {
            zedGraphControl1.IsEnableHZoom = true;
            zedGraphControl1.IsEnableHPan = true;
            Cursor.Current = Cursors.Cross;
        }

        private void SetResizeCursor()
        {
            zedGraphControl1.IsEnableHZoom = false;
            zedGraphControl1.IsEnableHPan = false;
            Cursor.Current = Cursors.VSplit;
        }

        private void mnuRmsPeak_Click(object sender, EventArgs e)
        {
            // The three graph menu items act as a radio group: each handler checks its own item,
            // unchecks the other two and redraws.
            mnuRmsPeak.CheckState = CheckState.Checked;
            mnuRms.CheckState = CheckState.Unchecked;
            mnuPeak.CheckState = CheckState.Unchecked;

            tsGraphView.Text = "RMS + Peak";
            UpdateGraph(DataPointsToShowNormal);
        }

        private void mnuRms_Click(object sender, EventArgs e)
        {
            mnuRmsPeak.CheckState = CheckState.Unchecked;
            mnuRms.CheckState = CheckState.Checked;
            mnuPeak.CheckState = CheckState.Unchecked;

            tsGraphView.Text = "RMS";
            UpdateGraph(DataPointsToShowNormal);
        }

        private void mnuPeak_Click(object sender, EventArgs e)
        {
            mnuRmsPeak.CheckState = CheckState.Unchecked;
            mnuRms.CheckState = CheckState.Unchecked;
            mnuPeak.CheckState = CheckState.Checked;

            tsGraphView.Text = "Peak";
            UpdateGraph(DataPointsToShowNormal);
        }

        private void toolStripButton2_Click_1(object sender, EventArgs e)
        {
        }

        private async void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.ShowHelp = true;

            // With unsaved changes the user must confirm discarding them before the file dialog
            // opens; answering No leaves the current data as it is.
            if (isChanged)
            {
                if (MessageBox.Show("Discard changes?", "Sound file changed", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        await LoadAndSetup(openFileDialog1.FileName);
                    }
                }
            }
            else
            {
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    await LoadAndSetup(openFileDialog1.FileName);
                }
            }
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        string dtmfstring = "";


        private void dTMFToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        int count = 0;

        /// <summary>
        /// Appends a line with the time of the detection, count divided by the sample rate,
        /// formatted through DateTime ticks: a count of 88200 at 44100 Hz gives "00:00:02.000".
        /// </summary>
        void ToneDetector_DtmfCharDetected(object sender, string dtmf)
        {
            TimeSpan t = TimeSpan.FromMilliseconds((double)count / sampleRate * 1000);
            dtmfstring += String.Format("{0} - {1}\n", new System.DateTime(t.Ticks).ToString("HH:mm:ss.fff"), dtmf);
        }

        /// <summary>
        /// Path of the loaded or last saved file, used for the window title and as the starting
        /// folder of the save dialog.
        /// </summary>
        private string currentFilename = null;

        private void frmViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the player and the sample store, then unsubscribes from the static
            // ThreadException event, which would otherwise keep a reference to this form.
            if (player != null)
            {
                player.Stop();
                player.Dispose();
            }

            if (pcmData != null)
            {
                pcmData.Dispose();
                pcmData = null;
            }


            Application.ThreadException -= Application_ThreadException;
        }

        private void frmViewer_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, and they are shown as a copy.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        private async void frmViewer_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            // A drop is loaded only when it holds exactly one file; drops of several files are
            // ignored.
            if (files.Length == 1)
            {
                await LoadAndSetup(files[0]);
            }
        }

        private void frmViewer_FormClosing(Object sender, FormClosingEventArgs e)
        {
            // Answering No to the prompt cancels the close and keeps the unsaved edits.
            if (isChanged)
            {
                if (MessageBox.Show("Quit without saving?", "Sound file changed", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) ==
                    DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }


        internal void CloseSafe()
        {
            // Can be called from any thread: off the UI thread it posts itself back with
            // BeginInvoke, where InvokeRequired is false and Close runs.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.CloseSafe();
                }));
                return;
            }

            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, tool strip, status strip and graph control and wires most of the
        /// handlers. The graph's select and pan buttons are set to none, so selection is managed by
        /// the form's own mouse handlers, and the scroll range starts at zero until a file is
        /// drawn.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmViewer));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton11 = new System.Windows.Forms.ToolStripButton();
            this.btnIncreaseVolume = new System.Windows.Forms.ToolStripButton();
            this.btnDecreaseVolume = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.btnTrim = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.btnPause = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatusbar = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsSampleRate = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsChannel = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsGraphView = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsTotalLength = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsPosition = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsStopTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.tvLength = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsWavToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuZoomInOnSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.graphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRmsPeak = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRms = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPeak = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeDCOffsetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dTMFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator2,
            this.toolStripButton3,
            this.toolStripButton4,
            this.toolStripButton5,
            this.toolStripSeparator1,
            this.toolStripButton1,
            this.toolStripButton11,
            this.btnIncreaseVolume,
            this.btnDecreaseVolume,
            this.toolStripSeparator3,
            this.toolStripButton7,
            this.toolStripButton10,
            this.btnTrim,
            this.toolStripSeparator5,
            this.toolStripButton8,
            this.btnPause,
            this.toolStripButton9,
            this.toolStripSeparator6});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(507, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = global::AudioViewer.Properties.Resources.User_Interface_Zoom_In_icon;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton3.Text = "Zoom In, Hold CTRL for Y";
            this.toolStripButton3.Click += new System.EventHandler(this.zoomIn_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton4.Image = global::AudioViewer.Properties.Resources.User_Interface_Zoom_Out_icon;
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton4.Text = "Zoom Out, Hold CTRL for Y";
            this.toolStripButton4.Click += new System.EventHandler(this.zoomOut_Click);
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton5.Image = global::AudioViewer.Properties.Resources.User_Interface_Zoom_default_icon;
            this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton5.Text = "Reset scale to default (R)";
            this.toolStripButton5.Click += new System.EventHandler(this.btnDefaultScale_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = global::AudioViewer.Properties.Resources.Media_Controls_Listen_icon;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "Normalize volume of selection";
            this.toolStripButton1.Click += new System.EventHandler(this.btnNormalize_Click);
            // 
            // toolStripButton11
            // 
            this.toolStripButton11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton11.Image = global::AudioViewer.Properties.Resources.User_Interface_Minus_icon;
            this.toolStripButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton11.Name = "toolStripButton11";
            this.toolStripButton11.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton11.Text = "Replace selection with silence";
            this.toolStripButton11.Click += new System.EventHandler(this.btnInsertSilence_Click);
            // 
            // btnIncreaseVolume
            // 
            this.btnIncreaseVolume.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnIncreaseVolume.Image = global::AudioViewer.Properties.Resources.Volume_Up_icon;
            this.btnIncreaseVolume.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnIncreaseVolume.Name = "btnIncreaseVolume";
            this.btnIncreaseVolume.Size = new System.Drawing.Size(23, 22);
            this.btnIncreaseVolume.Text = "Increase volume of selection";
            this.btnIncreaseVolume.Click += new System.EventHandler(this.btnIncreaseVolume_Click);
            // 
            // btnDecreaseVolume
            // 
            this.btnDecreaseVolume.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDecreaseVolume.Image = global::AudioViewer.Properties.Resources.Volume_Down_icon;
            this.btnDecreaseVolume.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDecreaseVolume.Name = "btnDecreaseVolume";
            this.btnDecreaseVolume.Size = new System.Drawing.Size(23, 22);
            this.btnDecreaseVolume.Text = "Decrease volume of selection";
            this.btnDecreaseVolume.Click += new System.EventHandler(this.btnDecreaseVolume_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton7.Image = global::AudioViewer.Properties.Resources.Help_icon;
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton7.Text = "Help";
            this.toolStripButton7.Visible = false;
            // 
            // toolStripButton10
            // 
            this.toolStripButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton10.Image = global::AudioViewer.Properties.Resources.cut_icon;
            this.toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton10.Name = "toolStripButton10";
            this.toolStripButton10.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton10.Text = "Cut selection";
            this.toolStripButton10.Click += new System.EventHandler(this.btnRemoveSegment_Click);
            // 
            // btnTrim
            // 
            this.btnTrim.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnTrim.Image = global::AudioViewer.Properties.Resources.Crop_2_icon;
            this.btnTrim.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTrim.Name = "btnTrim";
            this.btnTrim.Size = new System.Drawing.Size(23, 22);
            this.btnTrim.Text = "Crop selection";
            this.btnTrim.Click += new System.EventHandler(this.btnTrim_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton8
            // 
            this.toolStripButton8.BackColor = System.Drawing.Color.White;
            this.toolStripButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton8.Image = global::AudioViewer.Properties.Resources.Play_Music_icon_green;
            this.toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton8.Name = "toolStripButton8";
            this.toolStripButton8.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton8.Text = "Play segment";
            this.toolStripButton8.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // btnPause
            // 
            this.btnPause.BackColor = System.Drawing.Color.White;
            this.btnPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPause.Image = global::AudioViewer.Properties.Resources.pause_icon2;
            this.btnPause.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(23, 22);
            this.btnPause.Text = "Pause";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // toolStripButton9
            // 
            this.toolStripButton9.BackColor = System.Drawing.Color.White;
            this.toolStripButton9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton9.Image = global::AudioViewer.Properties.Resources.Stop_Music_icon_black2;
            this.toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton9.Name = "toolStripButton9";
            this.toolStripButton9.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton9.Text = "Stop";
            this.toolStripButton9.Click += new System.EventHandler(this.btnStopPlaying_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatusbar,
            this.tsSampleRate,
            this.tsChannel,
            this.tsGraphView,
            this.tsTotalLength,
            this.tsPosition,
            this.tsStopTime,
            this.tvLength});
            this.statusStrip1.Location = new System.Drawing.Point(0, 288);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new System.Drawing.Size(507, 24);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatusbar
            // 
            this.tsStatusbar.BackColor = System.Drawing.SystemColors.Control;
            this.tsStatusbar.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tsStatusbar.Name = "tsStatusbar";
            this.tsStatusbar.Size = new System.Drawing.Size(43, 19);
            this.tsStatusbar.Text = "Ready";
            // 
            // tsSampleRate
            // 
            this.tsSampleRate.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tsSampleRate.Name = "tsSampleRate";
            this.tsSampleRate.Size = new System.Drawing.Size(39, 19);
            this.tsSampleRate.Text = "? kHz";
            // 
            // tsChannel
            // 
            this.tsChannel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tsChannel.Name = "tsChannel";
            this.tsChannel.Size = new System.Drawing.Size(43, 19);
            this.tsChannel.Text = "Mono";
            // 
            // tsGraphView
            // 
            this.tsGraphView.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tsGraphView.Name = "tsGraphView";
            this.tsGraphView.Size = new System.Drawing.Size(74, 19);
            this.tsGraphView.Text = "RMS + Peak";
            this.tsGraphView.ToolTipText = "Graph mode";
            // 
            // tsTotalLength
            // 
            this.tsTotalLength.AutoToolTip = true;
            this.tsTotalLength.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.tsTotalLength.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tsTotalLength.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tsTotalLength.Name = "tsTotalLength";
            this.tsTotalLength.Size = new System.Drawing.Size(66, 19);
            this.tsTotalLength.Text = "00:00.000";
            this.tsTotalLength.ToolTipText = "Total time";
            // 
            // tsPosition
            // 
            this.tsPosition.AutoToolTip = true;
            this.tsPosition.BackColor = System.Drawing.Color.PaleTurquoise;
            this.tsPosition.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tsPosition.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tsPosition.Name = "tsPosition";
            this.tsPosition.Size = new System.Drawing.Size(66, 19);
            this.tsPosition.Text = "00:00.000";
            this.tsPosition.ToolTipText = "Marker position";
            // 
            // tsStopTime
            // 
            this.tsStopTime.AutoToolTip = true;
            this.tsStopTime.BackColor = System.Drawing.Color.White;
            this.tsStopTime.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tsStopTime.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tsStopTime.Name = "tsStopTime";
            this.tsStopTime.Size = new System.Drawing.Size(66, 19);
            this.tsStopTime.Text = "00:00.000";
            this.tsStopTime.ToolTipText = "End of selection";
            // 
            // tvLength
            // 
            this.tvLength.AutoToolTip = true;
            this.tvLength.BackColor = System.Drawing.Color.White;
            this.tvLength.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tvLength.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tvLength.Name = "tvLength";
            this.tvLength.Size = new System.Drawing.Size(66, 19);
            this.tvLength.Text = "00:00.000";
            this.tvLength.ToolTipText = "Length of selection";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.toolsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(507, 24);
            this.menuStrip1.TabIndex = 7;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.toolStripSeparator8,
            this.saveAsToolStripMenuItem,
            this.saveAsWavToolStripMenuItem,
            this.toolStripSeparator4,
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.openToolStripMenuItem.Text = "Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(177, 6);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveAsToolStripMenuItem.Text = "Save as...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // saveAsWavToolStripMenuItem
            // 
            this.saveAsWavToolStripMenuItem.Name = "saveAsWavToolStripMenuItem";
            this.saveAsWavToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveAsWavToolStripMenuItem.Text = "Save as Wav...";
            this.saveAsWavToolStripMenuItem.Visible = false;
            this.saveAsWavToolStripMenuItem.Click += new System.EventHandler(this.btnSaveAsWav_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(177, 6);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuZoomInOnSelection,
            this.graphToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // mnuZoomInOnSelection
            // 
            this.mnuZoomInOnSelection.CheckOnClick = true;
            this.mnuZoomInOnSelection.Name = "mnuZoomInOnSelection";
            this.mnuZoomInOnSelection.Size = new System.Drawing.Size(146, 22);
            this.mnuZoomInOnSelection.Text = "Auto zoom in";
            // 
            // graphToolStripMenuItem
            // 
            this.graphToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuRmsPeak,
            this.mnuRms,
            this.mnuPeak});
            this.graphToolStripMenuItem.Name = "graphToolStripMenuItem";
            this.graphToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.graphToolStripMenuItem.Text = "Graph";
            // 
            // mnuRmsPeak
            // 
            this.mnuRmsPeak.Checked = true;
            this.mnuRmsPeak.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuRmsPeak.Name = "mnuRmsPeak";
            this.mnuRmsPeak.Size = new System.Drawing.Size(137, 22);
            this.mnuRmsPeak.Text = "RMS + Peak";
            this.mnuRmsPeak.Click += new System.EventHandler(this.mnuRmsPeak_Click);
            // 
            // mnuRms
            // 
            this.mnuRms.Name = "mnuRms";
            this.mnuRms.Size = new System.Drawing.Size(137, 22);
            this.mnuRms.Text = "RMS";
            this.mnuRms.Click += new System.EventHandler(this.mnuRms_Click);
            // 
            // mnuPeak
            // 
            this.mnuPeak.Name = "mnuPeak";
            this.mnuPeak.Size = new System.Drawing.Size(137, 22);
            this.mnuPeak.Text = "Peak";
            this.mnuPeak.Click += new System.EventHandler(this.mnuPeak_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeDCOffsetToolStripMenuItem,
            this.dTMFToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // removeDCOffsetToolStripMenuItem
            // 
            this.removeDCOffsetToolStripMenuItem.Name = "removeDCOffsetToolStripMenuItem";
            this.removeDCOffsetToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.removeDCOffsetToolStripMenuItem.Text = "Remove DC Offset";
            this.removeDCOffsetToolStripMenuItem.Click += new System.EventHandler(this.btnRemoveDcOffset_Click);
            // 
            // dTMFToolStripMenuItem
            // 
            this.dTMFToolStripMenuItem.Name = "dTMFToolStripMenuItem";
            this.dTMFToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.dTMFToolStripMenuItem.Text = "DTMF detect";
            this.dTMFToolStripMenuItem.Visible = false;
            this.dTMFToolStripMenuItem.Click += new System.EventHandler(this.dTMFToolStripMenuItem_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Sound files|*.mp3;*.wav;*.flac";
            this.openFileDialog1.Title = "Open sound file";
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.zedGraphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl1.IsEnableVPan = false;
            this.zedGraphControl1.IsEnableVZoom = false;
            this.zedGraphControl1.IsShowHScrollBar = true;
            this.zedGraphControl1.Location = new System.Drawing.Point(0, 49);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.PanButtons = System.Windows.Forms.MouseButtons.None;
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.SelectButtons = System.Windows.Forms.MouseButtons.None;
            this.zedGraphControl1.SelectModifierKeys = System.Windows.Forms.Keys.None;
            this.zedGraphControl1.Size = new System.Drawing.Size(507, 239);
            this.zedGraphControl1.TabIndex = 6;
            this.zedGraphControl1.ContextMenuBuilder += new ZedGraph.ZedGraphControl.ContextMenuBuilderEventHandler(this.zedGraphControl1_ContextMenuBuilder);
            this.zedGraphControl1.ZoomEvent += new ZedGraph.ZedGraphControl.ZoomEventHandler(this.zedGraphControl1_ZoomEvent);
            this.zedGraphControl1.ScrollDoneEvent += new ZedGraph.ZedGraphControl.ScrollDoneHandler(this.zedGraphControl1_ScrollDoneEvent);
            this.zedGraphControl1.ScrollEvent += new System.Windows.Forms.ScrollEventHandler(this.zedGraphControl1_ScrollEvent);
            this.zedGraphControl1.MouseDownEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
            this.zedGraphControl1.MouseUpEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
            this.zedGraphControl1.DoubleClick += new System.EventHandler(this.zedGraphControl1_DoubleClick);
            this.zedGraphControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseMove);
            // 
            // frmViewer
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(507, 312);
            this.Controls.Add(this.zedGraphControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmViewer";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sound Editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmViewer_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmViewer_FormClosed);
            this.Load += new System.EventHandler(this.frmViewer_Load);
            this.Shown += new System.EventHandler(this.frmViewer_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.frmViewer_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.frmViewer_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmViewer_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmViewer_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmViewer_KeyUp);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Its Enabled state also serves as the busy flag: LoadAndSetup, DisplayWaveGraph,
        /// UpdateGraph and the zoom methods return early while it is false.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsStatusbar;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripStatusLabel tsChannel;
        private System.Windows.Forms.ToolStripStatusLabel tsSampleRate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private ZedGraph.ZedGraphControl zedGraphControl1;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeDCOffsetToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnIncreaseVolume;
        private System.Windows.Forms.ToolStripButton btnDecreaseVolume;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.ToolStripButton toolStripButton9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton10;
        private System.Windows.Forms.ToolStripButton toolStripButton11;
        private System.Windows.Forms.ToolStripButton btnTrim;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem saveAsWavToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripStatusLabel tsPosition;
        private System.Windows.Forms.ToolStripStatusLabel tvLength;
        private System.Windows.Forms.ToolStripButton btnPause;
        private System.Windows.Forms.ToolStripMenuItem mnuZoomInOnSelection;
        private System.Windows.Forms.ToolStripStatusLabel tsTotalLength;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripStatusLabel tsStopTime;
        private System.Windows.Forms.ToolStripMenuItem graphToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuRmsPeak;
        private System.Windows.Forms.ToolStripMenuItem mnuRms;
        private System.Windows.Forms.ToolStripMenuItem mnuPeak;
        private System.Windows.Forms.ToolStripStatusLabel tsGraphView;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem dTMFToolStripMenuItem;
    }
}
