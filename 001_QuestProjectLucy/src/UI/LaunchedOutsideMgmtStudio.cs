/*
 * A fixed-size dialog with two labels and a Close button that calls Close; the button is also the
 * AcceptButton, so Enter closes the form too, and the form opens centered without minimize or
 * maximize boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.ProjectLucy.UI
{
    /// <summary>
    /// The notice shown when Project Lucy starts with no connection string.
    /// </summary>
    public class LaunchedOutsideMgmtStudio : Form
    {
        public LaunchedOutsideMgmtStudio()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Generated code

        private IContainer components;
        private Label label16;
        private Label label2;
        private Button btnClose;

        /// <summary>
        /// components is never assigned in InitializeComponent, so only base.Dispose does work
        /// here.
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
            label16 = new Label();
            label2 = new Label();
            btnClose = new Button();
            SuspendLayout();
            // 
            // label16
            // 
            label16.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            label16.Location = new Point(20, 20);
            label16.Name = "label16";
            label16.Size = new Size(340, 36);
            label16.TabIndex = 0;
            label16.Text = "Project Lucy is started from SQL Server Management Studio.";
            // 
            // label2
            // 
            label2.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            label2.Location = new Point(20, 60);
            label2.Name = "label2";
            label2.Size = new Size(340, 36);
            label2.TabIndex = 1;
            label2.Text = "Right-click on a server in the Object Explorer window to access the plugin.";
            // 
            // btnClose
            // 
            btnClose.Location = new Point(285, 105);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 25);
            btnClose.TabIndex = 2;
            btnClose.Text = "&Close";
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // LaunchedOutsideMgmtStudio
            // 
            AcceptButton = btnClose;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(380, 145);
            Controls.Add(label16);
            Controls.Add(label2);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LaunchedOutsideMgmtStudio";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Project Lucy";
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
