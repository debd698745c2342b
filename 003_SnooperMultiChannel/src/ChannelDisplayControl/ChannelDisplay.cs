using System.Drawing;
using System.Windows.Forms;

namespace ChannelDisplayControl
{
    /// <summary>
    /// The live display of one channel on the channel status tab. frmMain fills in the controls;
    /// btnStartStop shows image 0 (enable) for a disabled and image 1 (disable) for an enabled
    /// channel.
    /// </summary>
    public class ChannelDisplay : UserControl
    {
        public GroupBox grpBox;
        public Button btnListen;
        public Button btnStartStop;
        public TrackBar trackBar;
        public Panel pnlActive;
        public Panel pnlRecording;
        public Label lblMode;
        public Label lblRMS;
        public Label lblFileCount;
        public Label lblLastRecording;
        public LevelMeter rmsProgressBar;
        private ImageList imageList;
        private ToolTip toolTip;

        public ChannelDisplay()
        {
            // The order of the images fixes their indexes: 0 is the enable image and 1 is the
            // disable image, which btnStartStop relies on.
            imageList = new ImageList();
            imageList.ImageSize = new Size(16, 16);
            imageList.Images.Add(SnooperMultiChannel.Properties.Resources.rec_led_off_16x16);
            imageList.Images.Add(SnooperMultiChannel.Properties.Resources.black_4_audio_stop_16);
            toolTip = new ToolTip();
            // The tooltip and image list are not children in Controls, so disposing the control
            // would not dispose them; this handler does.
            Disposed += (s, e) => { toolTip.Dispose(); imageList.Dispose(); };

            grpBox = new GroupBox { Dock = DockStyle.Fill, Text = "Channel" };
            pnlActive = new Panel { Location = new Point(10, 22), Size = new Size(14, 14), BackColor = Color.Green, BorderStyle = BorderStyle.FixedSingle };
            pnlRecording = new Panel { Location = new Point(30, 22), Size = new Size(14, 14), BackColor = Color.Maroon, BorderStyle = BorderStyle.FixedSingle };
            lblMode = new Label { Location = new Point(52, 22), Size = new Size(180, 16), Text = "Mode:" };
            rmsProgressBar = new LevelMeter { Location = new Point(10, 44), Size = new Size(170, 16), Maximum = 96 };
            lblRMS = new Label { Location = new Point(184, 44), Size = new Size(56, 16), Text = "-96 dB" };
            trackBar = new TrackBar { Location = new Point(4, 64), Size = new Size(180, 30), Minimum = -96, Maximum = 0, Value = -96, TickFrequency = 6, Enabled = false };
            btnStartStop = new Button { Location = new Point(10, 100), Size = new Size(30, 26), ImageList = imageList, ImageIndex = 0 };
            btnListen = new Button { Location = new Point(46, 100), Size = new Size(70, 26), Text = "Listen", Enabled = false };
            lblFileCount = new Label { Location = new Point(10, 132), Size = new Size(230, 16), Text = "Files:" };
            lblLastRecording = new Label { Location = new Point(10, 148), Size = new Size(230, 16), Text = "Last:" };

            toolTip.SetToolTip(pnlActive, "Channel active");
            toolTip.SetToolTip(pnlRecording, "Recording");
            toolTip.SetToolTip(trackBar, "Trigger level");
            toolTip.SetToolTip(btnStartStop, "Enable / disable channel");

            grpBox.Controls.AddRange(new Control[] { pnlActive, pnlRecording, lblMode, rmsProgressBar, lblRMS,
                trackBar, btnStartStop, btnListen, lblFileCount, lblLastRecording });
            Controls.Add(grpBox);
            Size = new Size(250, 172);
            Margin = new Padding(4);
        }
    }

    /// <summary>
    /// A level meter from 0 to Maximum; with UseLimitLine a line is drawn at LimitLine.
    /// </summary>
    public class LevelMeter : Control
    {
        private int value;
        private int limitLine;
        private bool useLimitLine;

        public int Maximum { get; set; } = 100;

        public int Value
        {
            get { return value; }
            // Each setter invalidates, so a new value is drawn on the next paint.
            set { this.value = value; Invalidate(); }
        }

        public int LimitLine
        {
            get { return limitLine; }
            set { limitLine = value; Invalidate(); }
        }

        public bool UseLimitLine
        {
            get { return useLimitLine; }
            set { useLimitLine = value; Invalidate(); }
        }

        public LevelMeter()
        {
            // UserPaint with double buffering lets OnPaint draw every pixel without flicker.
            // ResizeRedraw repaints on resize because ToX depends on the width.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
        }

        private int ToX(int v)
        {
            // Values are clamped to 0..Maximum and scaled to Width-1, multiplying before dividing
            // to keep integer precision. For example, with width 171, Maximum 96 and v 48, the
            // result is 170*48/96 = 85.
            return (ClientSize.Width - 1) * System.Math.Max(0, System.Math.Min(v, Maximum)) / Maximum;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            // The bar turns red only when the limit line is in use and the value has reached or
            // passed it.
            bool over = useLimitLine && value >= limitLine;
            using (Brush b = new SolidBrush(over ? Color.OrangeRed : Color.LimeGreen))
                e.Graphics.FillRectangle(b, 0, 1, ToX(value), ClientSize.Height - 2);
            if (useLimitLine)
                e.Graphics.DrawLine(Pens.Yellow, ToX(limitLine), 0, ToX(limitLine), ClientSize.Height);
        }
    }
}
