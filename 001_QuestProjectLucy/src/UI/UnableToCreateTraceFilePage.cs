/*
 * Page shown when SQL Server could not create a trace file. Init fills in the file path and the
 * error text. Back and Try again hand off to the controller, as on the connect-failure page. There
 * is no Load handler, so the data comes only through Init and can be set at any time after
 * construction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.ProjectLucy.UI
{
    public class UnableToCreateTraceFilePage : Page
    {      
        public UnableToCreateTraceFilePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Works only after the constructor has run, because the labels are created in
        /// InitializeComponent. Both labels auto-size up to 350 pixels wide, so long paths and
        /// messages wrap onto more lines.
        /// </summary>
        public void Init(string traceFilePath, string errorMessage)
        {
            lblTraceFilePath.Text = traceFilePath;
            lblErrorDetails.Text = errorMessage;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Controller.ShowTraceConfigurationPage();
        }

        /// <summary>
        /// Controller must be set before either button is clicked.
        /// </summary>
        private void btnRetry_Click(object sender, EventArgs e)
        {
            Controller.Retry();
        }

        #region Generated code

        private IContainer components;
        private Panel panel3;
        private Button btnBack;
        private Button btnRetry;
        private PictureBox pictureBox2;
        private Label label2;
        private Label label20;
        private Label label16;
        private Label label1;
        private Label lblErrorDetails;
        private Label lblTraceFilePath;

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
            lblTraceFilePath = new Label();
            lblErrorDetails = new Label();
            btnBack = new Button();
            btnRetry = new Button();
            pictureBox2 = new PictureBox();
            label2 = new Label();
            label20 = new Label();
            label16 = new Label();
            label1 = new Label();
            panel3.SuspendLayout();
            ((ISupportInitialize)pictureBox2).BeginInit();
            SuspendLayout();
            // 
            // panel3
            // 
            panel3.BackColor = Color.FromArgb(249, 249, 249);
            panel3.BackgroundImageLayout = ImageLayout.None;
            panel3.Controls.Add(lblTraceFilePath);
            panel3.Controls.Add(lblErrorDetails);
            panel3.Controls.Add(btnBack);
            panel3.Controls.Add(btnRetry);
            panel3.Controls.Add(pictureBox2);
            panel3.Controls.Add(label2);
            panel3.Controls.Add(label20);
            panel3.Controls.Add(label16);
            panel3.Font = new Font("Segoe UI Semibold", 11F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            panel3.Location = new Point(10, 41);
            panel3.Name = "panel3";
            panel3.Size = new Size(530, 300);
            panel3.TabIndex = 19;
            // 
            // lblTraceFilePath
            // 
            lblTraceFilePath.AutoSize = true;
            lblTraceFilePath.Font = new Font("Segoe UI", 13F, FontStyle.Italic, GraphicsUnit.Pixel, ((byte)(0)));
            lblTraceFilePath.ForeColor = SystemColors.ControlDarkDark;
            lblTraceFilePath.Location = new Point(175, 188);
            lblTraceFilePath.Margin = new Padding(0);
            lblTraceFilePath.MaximumSize = new Size(350, 0);
            lblTraceFilePath.Name = "lblTraceFilePath";
            lblTraceFilePath.Size = new Size(64, 17);
            lblTraceFilePath.TabIndex = 26;
            lblTraceFilePath.Text = "[trace file]";
            // 
            // lblErrorDetails
            // 
            lblErrorDetails.AutoSize = true;
            lblErrorDetails.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            lblErrorDetails.Location = new Point(175, 155);
            lblErrorDetails.Margin = new Padding(0);
            lblErrorDetails.MaximumSize = new Size(350, 0);
            lblErrorDetails.Name = "lblErrorDetails";
            lblErrorDetails.Size = new Size(49, 15);
            lblErrorDetails.TabIndex = 25;
            lblErrorDetails.Text = "[details]";
            // 
            // btnBack
            // 
            btnBack.BackColor = SystemColors.ButtonFace;
            btnBack.FlatAppearance.BorderColor = Color.FromArgb(255, 192, 255);
            btnBack.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            btnBack.ForeColor = Color.FromArgb(64, 64, 64);
            btnBack.Location = new Point(55, 229);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(70, 30);
            btnBack.TabIndex = 24;
            btnBack.Text = "&Back";
            btnBack.UseVisualStyleBackColor = false;
            btnBack.Click += new EventHandler(btnBack_Click);
            // 
            // btnRetry
            // 
            btnRetry.BackColor = SystemColors.ButtonFace;
            btnRetry.FlatAppearance.BorderColor = Color.FromArgb(255, 192, 255);
            btnRetry.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            btnRetry.ForeColor = Color.FromArgb(64, 64, 64);
            btnRetry.Location = new Point(392, 229);
            btnRetry.Name = "btnRetry";
            btnRetry.Size = new Size(90, 30);
            btnRetry.TabIndex = 23;
            btnRetry.Text = "&Try again";
            btnRetry.UseVisualStyleBackColor = false;
            btnRetry.Click += new EventHandler(btnRetry_Click);
            // 
            // pictureBox2
            // 
            pictureBox2.BackColor = Color.Transparent;
            pictureBox2.Image = Plugin.WinFormsApp.Properties.Resources.sad_icon;            
            pictureBox2.Location = new Point(45, 72);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(100, 100);
            pictureBox2.TabIndex = 22;
            pictureBox2.TabStop = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            label2.Location = new Point(264, 325);
            label2.Margin = new Padding(0);
            label2.MaximumSize = new Size(230, 0);
            label2.Name = "label2";
            label2.Size = new Size(203, 26);
            label2.TabIndex = 18;
            label2.Text = "Right-click on a server in the Object Explorer window to access the plugin.";
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.BackColor = Color.Transparent;
            label20.Font = new Font("Segoe UI Semibold", 24F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            label20.ForeColor = Color.DarkGray;
            label20.Location = new Point(172, 61);
            label20.Name = "label20";
            label20.Size = new Size(71, 32);
            label20.TabIndex = 17;
            label20.Text = "Oops";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            label16.Location = new Point(175, 105);
            label16.Margin = new Padding(0);
            label16.MaximumSize = new Size(350, 0);
            label16.Name = "label16";
            label16.Size = new Size(342, 30);
            label16.TabIndex = 13;
            label16.Text = "We asked SQL Server to create a trace file and got the following error:";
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
            // UnableToCreateTraceFilePage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel3);
            Controls.Add(label1);
            Name = "UnableToCreateTraceFilePage";
            Size = new Size(550, 360);
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
