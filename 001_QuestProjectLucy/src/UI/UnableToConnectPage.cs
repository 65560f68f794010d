/*
 * Page shown when a connection to a server fails. It displays the server name and offers two
 * buttons: Back returns to the trace configuration page, and Try again asks the controller to
 * retry. ServerName must be set before the control first loads, because the Load handler copies it
 * into the label only once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.ProjectLucy.UI
{
    public class UnableToConnectPage : Page
    {
        public String ServerName { get; set; }

        public UnableToConnectPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load fires once, so changing ServerName after the page is shown does not update the
        /// label.
        /// </summary>
        private void UnableToConnectPage_Load(object sender, EventArgs e)
        {
            lblServer.Text = ServerName;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Controller must be assigned before either button is clicked, or the click throws a
            // NullReferenceException.
            Controller.ShowTraceConfigurationPage();
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            Controller.Retry();
        }

        #region Generated code

        private IContainer components;
        private Panel panel3;
        private Label lblServer;
        private Button btnBack;
        private Button btnRetry;
        private PictureBox pictureBox2;
        private Label label2;
        private Label label20;
        private Label label16;
        private Label label1;

        /// <summary>
        /// Disposes the designer components only when disposing is true, then lets the base class
        /// release the child controls.
        /// </summary>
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
            lblServer = new Label();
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
            panel3.Controls.Add(lblServer);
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
            // lblServer
            // 
            lblServer.AutoSize = true;
            lblServer.Font = new Font("Segoe UI", 13F, FontStyle.Italic, GraphicsUnit.Pixel, ((byte)(0)));
            lblServer.ForeColor = SystemColors.ControlDarkDark;
            lblServer.Location = new Point(215, 119);
            lblServer.Margin = new Padding(0);
            lblServer.MaximumSize = new Size(350, 0);
            lblServer.Name = "lblServer";
            lblServer.Size = new Size(42, 17);
            lblServer.TabIndex = 25;
            lblServer.Text = "Server";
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
            pictureBox2.Image = Plugin.WinFormsApp.Properties.Resources.error_Img_not_connected;            
            pictureBox2.Location = new Point(55, 59);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(150, 140);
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
            label20.Location = new Point(212, 60);
            label20.Name = "label20";
            label20.Size = new Size(71, 32);
            label20.TabIndex = 17;
            label20.Text = "Oops";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            label16.Location = new Point(215, 100);
            label16.Margin = new Padding(0);
            label16.MaximumSize = new Size(350, 0);
            label16.Name = "label16";
            label16.Size = new Size(152, 15);
            label16.TabIndex = 13;
            label16.Text = "Unable to connect to server";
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
            // UnableToConnectPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel3);
            Controls.Add(label1);
            Name = "UnableToConnectPage";
            Size = new Size(550, 360);
            Load += new EventHandler(UnableToConnectPage_Load);
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
