/*
 * A Page whose label shows the path passed to Init, keeping the "[trace file]" placeholder until
 * Init runs; New trace asks Controller to show the configuration page again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.ProjectLucy.UI
{
    /// <summary>
    /// Shows the finished trace's file, with a way back to the configuration page.
    /// </summary>
    public class TraceFinishedPage : Page
    {
        public TraceFinishedPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call replaces the label text, so the page can be reused for the next trace; it
        /// keeps no other state.
        /// </summary>
        public void Init(string traceFilePath)
        {
            lblTraceFilePath.Text = traceFilePath;
        }

        private void btnNewTrace_Click(object sender, EventArgs e)
        {
            Controller.ShowTraceConfigurationPage();
        }

        #region Generated code

        private IContainer components;
        private Panel panel3;
        private Label label16;
        private Label lblTraceFilePath;
        private Button btnNewTrace;
        private Label label1;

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
            panel3 = new Panel();
            label16 = new Label();
            lblTraceFilePath = new Label();
            btnNewTrace = new Button();
            label1 = new Label();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // panel3
            // 
            panel3.BackColor = Color.FromArgb(249, 249, 249);
            panel3.Controls.Add(label16);
            panel3.Controls.Add(lblTraceFilePath);
            panel3.Controls.Add(btnNewTrace);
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
            label16.Size = new Size(200, 15);
            label16.TabIndex = 0;
            label16.Text = "The trace has finished. Its file is:";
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
            // btnNewTrace
            // 
            btnNewTrace.BackColor = SystemColors.ButtonFace;
            btnNewTrace.ForeColor = Color.FromArgb(64, 64, 64);
            btnNewTrace.Location = new Point(392, 229);
            btnNewTrace.Name = "btnNewTrace";
            btnNewTrace.Size = new Size(90, 30);
            btnNewTrace.TabIndex = 2;
            btnNewTrace.Text = "&New trace";
            btnNewTrace.UseVisualStyleBackColor = false;
            btnNewTrace.Click += new EventHandler(btnNewTrace_Click);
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
            // TraceFinishedPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel3);
            Controls.Add(label1);
            Name = "TraceFinishedPage";
            Size = new Size(550, 360);
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
