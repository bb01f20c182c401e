using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using XConsole;

namespace XConsole.Tests
{
    /// <summary>
    /// The program's start as Program.Main makes it, from the test folder where the data files
    /// are. language.xml is written in English first, so that every run reads the same texts.
    /// </summary>
    public static class Start
    {
        public static WndFrame Frame()
        {
            File.WriteAllText(Application.StartupPath + "\\language.xml",
                "<Root><language>en</language><InCountMax>2</InCountMax><OutCountMax>4</OutCountMax></Root>");
            WndFrame frame = new WndFrame();
            frame.Show();
            Application.DoEvents();
            return frame;
        }

        /// <summary>
        /// The ports go with the frame, as at the program's end, so that none of their timers
        /// reaches a later test's frame.
        /// </summary>
        public static void Stop(WndFrame frame)
        {
            foreach (Port port in frame.port) port.Dispose();
            frame.Dispose();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the message loop until bDone holds or the seconds pass.
        /// </summary>
        public static bool Pump(Func<bool> bDone, int nSeconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(nSeconds);
            while (!bDone() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return bDone();
        }

        /// <summary>
        /// Message n in the current language (MessageList is internal to the program).
        /// </summary>
        public static string Msg(int n)
        {
            Type type = typeof(Sys).Assembly.GetType("XConsole.MessageList");
            return (string)type.GetMethod("Get_Message").Invoke(Activator.CreateInstance(type), new object[] { n, new Sys().Is_ch() });
        }
    }

    /// <summary>
    /// Answers every modal form: message boxes are recorded and cancelled unless bMsgOK, other
    /// forms go to the given handler (or are cancelled), so no test waits on one.
    /// </summary>
    public class Answers : IDisposable
    {
        public List<string> strMsg = new List<string>();
        public bool bMsgOK = false;
        public Action<Form> onForm = null;
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public Answers()
        {
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(EnumForms()))
                {
                    if (!form.Modal || !form.Visible) continue;
                    if (form is DlgMsgBox)
                    {
                        foreach (Control c in form.Controls) if (c is Label) strMsg.Add(c.Text);
                        form.DialogResult = bMsgOK ? DialogResult.OK : DialogResult.Cancel;
                    }
                    else if (onForm != null) onForm(form);
                    else form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
        }

        private IEnumerable<Form> EnumForms()
        {
            foreach (Form form in Application.OpenForms) yield return form;
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
