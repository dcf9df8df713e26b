using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Stone.User.Tests
{
    /// <summary>
    /// Drives the forms as a person would: shows them, finds their controls and answers the
    /// message boxes that they show.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Runs action, answering every message box that it shows with answer; returns their
        /// captions in order.
        /// </summary>
        public static List<string> Answer(DialogResult answer, Action action)
        {
            List<string> captions = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.Modal && answered.Add(form))
                    {
                        captions.Add(form.Text);
                        form.DialogResult = answer;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return captions;
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Lets the form's own events run until done holds, for ten seconds at most.
        /// </summary>
        public static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
