/*
 * A Page that, once Init gives it a trace, shows its path and refreshes the time left every second
 * through a WinForms Timer. Each tick recomputes StopTime minus the local clock rather than
 * counting ticks, and when nothing is left the timer stops and Controller shows the finished page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quest.ProjectLucy.Helpers;

namespace Quest.ProjectLucy.UI
{
    /// <summary>
    /// Shows the trace file's path and counts down to the trace's stop time, then moves on to the
    /// finished page.
    /// </summary>
    public class TraceInProgressPage : Page
    {
        private Trace.Trace _trace;

        public TraceInProgressPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every visit, so the countdown restarts for the new trace.
        /// </summary>
        public void Init(Trace.Trace trace)
        {
            // _trace must be set before the timer starts, because every tick reads it; the direct
            // call fills the label at once instead of a second later.
            _trace = trace;
            lblTraceFilePath.Text = trace.Path;
            ShowTimeRemaining();
            timer.Start();
        }

        private TimeSpan ShowTimeRemaining()
        {
            TimeSpan remaining = _trace.StopTime - DateTime.Now;
            lblTimeRemaining.Text = TimeSpanFormat.FormatTimeRemaining(remaining);
            return remaining;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Example: StopTime 10:30:00 and a tick at 10:30:00.4 give a remainder of -0.4 s,
            // which is not above zero, so the timer stops and the page moves on.
            if (ShowTimeRemaining() > TimeSpan.Zero)
                return;
            timer.Stop();
            Controller.ShowTraceFinishedPage();
        }

        #region Generated code

        private IContainer components;
        private Panel panel3;
        private Label label16;
        private Label lblTraceFilePath;
        private Label label2;
        private Label lblTimeRemaining;
        private Label label1;
        private Timer timer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            panel3 = new Panel();
            label16 = new Label();
            lblTraceFilePath = new Label();
            label2 = new Label();
            lblTimeRemaining = new Label();
            label1 = new Label();
            timer = new Timer(components);
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // panel3
            // 
            panel3.BackColor = Color.FromArgb(249, 249, 249);
            panel3.Controls.Add(label16);
            panel3.Controls.Add(lblTraceFilePath);
            panel3.Controls.Add(label2);
            panel3.Controls.Add(lblTimeRemaining);
            panel3.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            panel3.Location = new Point(10, 41);
            panel3.Name = "panel3";
            panel3.Size = new Size(530, 300);
            panel3.TabIndex = 19;
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new Point(55, 60);
            label16.Name = "label16";
            label16.Size = new Size(180, 15);
            label16.TabIndex = 0;
            label16.Text = "The trace is running. Its file is:";
            // 
            // lblTraceFilePath
            // 
            lblTraceFilePath.Font = new Font("Segoe UI", 13F, FontStyle.Italic, GraphicsUnit.Pixel, ((byte)(0)));
            lblTraceFilePath.ForeColor = SystemColors.ControlDarkDark;
            lblTraceFilePath.Location = new Point(55, 85);
            lblTraceFilePath.Name = "lblTraceFilePath";
            lblTraceFilePath.Size = new Size(420, 40);
            lblTraceFilePath.TabIndex = 1;
            lblTraceFilePath.Text = "[trace file]";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(55, 150);
            label2.Name = "label2";
            label2.Size = new Size(95, 15);
            label2.TabIndex = 2;
            label2.Text = "Time remaining:";
            // 
            // lblTimeRemaining
            // 
            lblTimeRemaining.AutoSize = true;
            lblTimeRemaining.Font = new Font("Segoe UI Semibold", 24F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            lblTimeRemaining.ForeColor = Color.DarkGray;
            lblTimeRemaining.Location = new Point(55, 170);
            lblTimeRemaining.Name = "lblTimeRemaining";
            lblTimeRemaining.Size = new Size(110, 32);
            lblTimeRemaining.TabIndex = 3;
            lblTimeRemaining.Text = "00:00:00";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            label1.ForeColor = Color.Black;
            label1.Location = new Point(27, 20);
            label1.Margin = new Padding(0);
            label1.Name = "label1";
            label1.Size = new Size(122, 13);
            label1.TabIndex = 18;
            label1.Text = "Trace Automation Tool";
            // 
            // timer
            // 
            timer.Interval = 1000;
            timer.Tick += new EventHandler(timer_Tick);
            // 
            // TraceInProgressPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel3);
            Controls.Add(label1);
            Name = "TraceInProgressPage";
            Size = new Size(550, 360);
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
