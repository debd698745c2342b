// Stand-in for NLog.Windows.Forms.RichTextBoxTarget (the NLog.Windows.Forms package is not served
// for this build): an NLog target that writes each rendered event as a line into the RichTextBox
// named ControlName on the open form named FormName, keeping at most MaxLines lines and scrolling
// to the end when AutoScroll is set. Events logged while that form is not open are dropped.
using System;
using System.Linq;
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
            try
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == FormName);
                // The box is reached only on its form's thread, so it is never made on another.
                if (form == null || !form.IsHandleCreated)
                    return;
                if (form.InvokeRequired)
                    form.BeginInvoke((MethodInvoker)(() => Append(form, text)));
                else
                    Append(form, text);
            }
            catch (InvalidOperationException)
            {
                // The list of open forms changed meanwhile, or the form is closing.
            }
        }

        void Append(Form form, string text)
        {
            RichTextBox box = form.Controls.Find(ControlName, true).FirstOrDefault() as RichTextBox;
            if (box == null || box.IsDisposed)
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
