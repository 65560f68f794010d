/*
 * A Page with two drop-down lists and a folder box. The constructor fills the lists and selects
 * their defaults, and Start builds a TraceConfiguration from the current choices and hands it to
 * Controller.StartTracing. Both lists use DropDownList style, so a choice can only be one of the
 * items added, and each item shows its DisplayText.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quest.ProjectLucy.Models;
using Quest.ProjectLucy.Trace;

namespace Quest.ProjectLucy.UI
{
    /// <summary>
    /// Asks for the trace's duration, maximum size and folder, and starts it through Controller.
    /// </summary>
    public class TraceConfigurationPage : Page
    {
        public TraceConfigurationPage()
        {
            InitializeComponent();
            // The lists are filled after InitializeComponent, because the combo boxes exist only
            // once it has run.
            cmbDuration.Items.AddRange(TraceDuration.List);
            cmbDuration.SelectedItem = TraceDuration.Default;
            cmbMaxSize.Items.AddRange(TraceMaxSize.List);
            cmbMaxSize.SelectedItem = TraceMaxSize.Default;
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // The folder text passes on exactly as typed; nothing on this page checks that it is
            // filled in or that the folder exists.
            Controller.StartTracing(new TraceConfiguration
            {
                DurationInMinutes = ((TraceDuration)cmbDuration.SelectedItem).Value,
                MaxSize = ((TraceMaxSize)cmbMaxSize.SelectedItem).Value,
                FolderPath = txtFolder.Text
            });
        }

        #region Generated code

        private IContainer components;
        private Panel panel3;
        private Label lblDuration;
        private ComboBox cmbDuration;
        private Label lblMaxSize;
        private ComboBox cmbMaxSize;
        private Label lblFolder;
        private TextBox txtFolder;
        private Button btnStart;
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
            lblDuration = new Label();
            cmbDuration = new ComboBox();
            lblMaxSize = new Label();
            cmbMaxSize = new ComboBox();
            lblFolder = new Label();
            txtFolder = new TextBox();
            btnStart = new Button();
            label1 = new Label();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // panel3
            // 
            panel3.BackColor = Color.FromArgb(249, 249, 249);
            panel3.Controls.Add(lblDuration);
            panel3.Controls.Add(cmbDuration);
            panel3.Controls.Add(lblMaxSize);
            panel3.Controls.Add(cmbMaxSize);
            panel3.Controls.Add(lblFolder);
            panel3.Controls.Add(txtFolder);
            panel3.Controls.Add(btnStart);
            panel3.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            panel3.Location = new Point(10, 41);
            panel3.Name = "panel3";
            panel3.Size = new Size(530, 300);
            panel3.TabIndex = 19;
            // 
            // lblDuration
            // 
            lblDuration.AutoSize = true;
            lblDuration.Location = new Point(55, 60);
            lblDuration.Name = "lblDuration";
            lblDuration.Size = new Size(55, 15);
            lblDuration.TabIndex = 0;
            lblDuration.Text = "Duration";
            // 
            // cmbDuration
            // 
            cmbDuration.DisplayMember = "DisplayText";
            cmbDuration.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDuration.Location = new Point(215, 57);
            cmbDuration.Name = "cmbDuration";
            cmbDuration.Size = new Size(120, 23);
            cmbDuration.TabIndex = 1;
            // 
            // lblMaxSize
            // 
            lblMaxSize.AutoSize = true;
            lblMaxSize.Location = new Point(55, 100);
            lblMaxSize.Name = "lblMaxSize";
            lblMaxSize.Size = new Size(85, 15);
            lblMaxSize.TabIndex = 2;
            lblMaxSize.Text = "Maximum size";
            // 
            // cmbMaxSize
            // 
            cmbMaxSize.DisplayMember = "DisplayText";
            cmbMaxSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbMaxSize.Location = new Point(215, 97);
            cmbMaxSize.Name = "cmbMaxSize";
            cmbMaxSize.Size = new Size(120, 23);
            cmbMaxSize.TabIndex = 3;
            // 
            // lblFolder
            // 
            lblFolder.AutoSize = true;
            lblFolder.Location = new Point(55, 140);
            lblFolder.Name = "lblFolder";
            lblFolder.Size = new Size(140, 15);
            lblFolder.TabIndex = 4;
            lblFolder.Text = "Folder for the trace file";
            // 
            // txtFolder
            // 
            txtFolder.Location = new Point(215, 137);
            txtFolder.Name = "txtFolder";
            txtFolder.Size = new Size(267, 23);
            txtFolder.TabIndex = 5;
            // 
            // btnStart
            // 
            btnStart.BackColor = SystemColors.ButtonFace;
            btnStart.ForeColor = Color.FromArgb(64, 64, 64);
            btnStart.Location = new Point(392, 229);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(90, 30);
            btnStart.TabIndex = 6;
            btnStart.Text = "&Start";
            btnStart.UseVisualStyleBackColor = false;
            btnStart.Click += new EventHandler(btnStart_Click);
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
            // TraceConfigurationPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel3);
            Controls.Add(label1);
            Name = "TraceConfigurationPage";
            Size = new Size(550, 360);
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
