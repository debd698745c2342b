// Stand-in for NLog.Windows.Forms.RichTextBoxTarget (the NLog.Windows.Forms package is not served
// for this build): an NLog target that writes each rendered event as a line into the RichTextBox
// named ControlName on the open form named FormName, keeping at most MaxLines lines and scrolling
// to the end when AutoScroll is set. Events logged while that form is not open are dropped.
using System;
using System.Windows.Forms;
using NLog.Targets;

namespace NLog.Windows.Forms
{
    [Target("RichTextBox")]
    public class RichTextBoxTarget : TargetWithLayout
    {
        public string ControlName { get; set; }
        public string FormName { get; set; }
        public bool AutoScroll { get; set; }
        public int MaxLines { get; set; }

        protected override void Write(LogEventInfo logEvent)
        {
            string text = Layout.Render(logEvent);
            RichTextBox box = FindControl();
            if (box == null)
                return;
            try
            {
                if (box.InvokeRequired)
                    box.BeginInvoke((MethodInvoker)(() => Append(box, text)));
                else
                    Append(box, text);
            }
            catch (InvalidOperationException)
            {
                // The form is closing or its window is not made yet.
            }
        }

        RichTextBox FindControl()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Name == FormName)
                {
                    Control[] found = form.Controls.Find(ControlName, true);
                    return found.Length > 0 ? found[0] as RichTextBox : null;
                }
            }
            return null;
        }

        void Append(RichTextBox box, string text)
        {
            if (box.IsDisposed)
                return;
            box.AppendText(text + Environment.NewLine);
            if (MaxLines > 0 && box.Lines.Length > MaxLines + 1)
            {
                box.Select(0, box.GetFirstCharIndexFromLine(box.Lines.Length - 1 - MaxLines));
                box.SelectedText = "";
            }
            if (AutoScroll)
            {
                box.SelectionStart = box.TextLength;
                box.ScrollToCaret();
            }
        }
    }
}
