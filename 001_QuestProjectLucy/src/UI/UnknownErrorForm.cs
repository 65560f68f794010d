/*
 * A fixed dialog that puts the constructor's text into a read-only multiline box with both scroll
 * bars and no word wrap, so long lines scroll sideways. Close carries DialogResult.OK and is the
 * AcceptButton, so under ShowDialog either it or Enter closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.ProjectLucy.UI
{
    /// <summary>
    /// Shows the text of an error nothing else handled, read-only and scrollable.
    /// </summary>
    public class UnknownErrorForm : Form
    {
        public UnknownErrorForm(string text)
        {
            InitializeComponent();
            txtError.Text = text;
        }

        #region Generated code

        private IContainer components;
        private Label label16;
        private TextBox txtError;
        private Button btnClose;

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
            txtError = new TextBox();
            btnClose = new Button();
            SuspendLayout();
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new Point(12, 12);
            label16.Name = "label16";
            label16.Size = new Size(200, 13);
            label16.TabIndex = 0;
            label16.Text = "Project Lucy has met an unexpected error:";
            // 
            // txtError
            // 
            txtError.Location = new Point(12, 35);
            txtError.Multiline = true;
            txtError.Name = "txtError";
            txtError.ReadOnly = true;
            txtError.ScrollBars = ScrollBars.Both;
            txtError.Size = new Size(460, 180);
            txtError.TabIndex = 1;
            txtError.WordWrap = false;
            // 
            // btnClose
            // 
            btnClose.DialogResult = DialogResult.OK;
            btnClose.Location = new Point(397, 225);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 25);
            btnClose.TabIndex = 2;
            btnClose.Text = "&Close";
            // 
            // UnknownErrorForm
            // 
            AcceptButton = btnClose;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(484, 262);
            Controls.Add(label16);
            Controls.Add(txtError);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UnknownErrorForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Project Lucy";
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
