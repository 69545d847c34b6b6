/*
 * Shows a borderless splash form kept in the static Instance: it fades in while blocking the
 * calling thread, logs messages with a progress step, and fades out when closed. Every fade step
 * changes Opacity by 0.05, and fadeTimer's Interval, set by ShowSplash, controls both fade-out
 * speed and whether closing fades at all.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Demetra
{
    sealed partial class Splash : Form
    {
        static internal Splash Instance;
        Timer fadeTimer;
        static internal System.Threading.Thread splashThread;
        public Splash()
        {
            InitializeComponent();
            // Fuchsia pixels of the background image show through, since Fuchsia is the
            // transparency key.
            this.Size = this.BackgroundImage.Size;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.BackColor = Color.Fuchsia;
            this.TransparencyKey = Color.Fuchsia;
            if (this.components == null)
                this.components = new System.ComponentModel.Container();
            // Owned by components, so it is disposed with the form.
            fadeTimer = new System.Windows.Forms.Timer(this.components);
        }

        public static void ShowSplash()
        {
            ShowSplash(0);
        }

        public static void AddListItem(string msg)
        {
            if (Instance == null) return;

            Instance.listBox1.Items.Add(msg);
            // Advances the bar by its Step of 10; DoEvents repaints while the caller keeps the
            // thread busy.
            Instance.nProgressBar1.PerformStep();

            Application.DoEvents();
        }

        public static void ShowSplash(int fadeinTime)
        {
            if (Instance == null)
            {
                 Instance = new Splash();
                Instance.Opacity = 0;
                Instance.Show();
                System.Windows.Forms.Application.DoEvents();

                if (fadeinTime > 0)
                {
                    const int numSteps = 20;
                    // For 1000 ms: 1000 / 20 = 50 ms per step; the loop runs 21 times at 0.05
                    // each, then Opacity is set to 1.
                    int interval = Math.Max(1, (int)Math.Round(fadeinTime / (double)numSteps));
                    Instance.fadeTimer.Interval = interval;

                    for (int totalTime = 0; totalTime <= fadeinTime; totalTime += interval)
                    {
                        System.Threading.Thread.Sleep(interval);
                        Instance.Opacity += (1 / (double)numSteps);
                    }
                }
                else
                    Instance.fadeTimer.Interval = 1;

                Instance.Opacity = 1;
            }
        }

        /// <summary>
        /// Fadeout and close the splash screen.
        /// </summary>
        public static void Fadeout()
        {
            if (Instance != null)
            {
                Instance.nProgressBar1.Properties.Value = 100;
                // Close is posted to the message loop; Instance is cleared at once so later
                // AddListItem calls do nothing.
                Instance.BeginInvoke(new MethodInvoker(Instance.Close));
                System.Windows.Forms.Application.DoEvents();
                Instance = null;
            }
        }

        /// <summary>
        /// Not calling base means Click handlers are never raised.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (fadeTimer.Interval == 1)
            {
                e.Cancel = false;
                return;
            }

            // With other forms open, each close is cancelled and lowers Opacity by 0.05, and the
            // timer tick calls Close again until Opacity reaches 0; removing before adding keeps
            // one handler.
            if (Application.OpenForms.Count > 1)
            {
                if (Opacity > 0)
                {
                    e.Cancel = true;
                    Opacity = Opacity - 0.05;
                    fadeTimer.Tick -= FadeoutTick;
                    fadeTimer.Tick += FadeoutTick;
                    fadeTimer.Start();
                }
                else
                {
                    e.Cancel = false;
                    fadeTimer.Stop();
                    Instance = null;
                }
            }
            else
            {
                if (Opacity > 0)
                {
                    // Only this form is open: waits one interval, fades a step and calls Close
                    // again.
                    System.Threading.Thread.Sleep(fadeTimer.Interval);
                    Instance.Opacity = Instance.Opacity - 0.05;
                    this.Close();
                }
                else
                {
                    e.Cancel = false;
                    Instance = null;
                }
            }
        }

        private void FadeoutTick(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
