/*
 * Hosts one Page at a time in a fixed-size window. The constructor adds the first page. NavigateTo
 * then swaps pages, adding each page to Controls only on its first visit and hiding the previous
 * one, so visited pages stay in Controls, hidden.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Quest.ProjectLucy.UI;
using System.ComponentModel;
using Quest.ProjectLucy.Plugin.WinFormsApp.Properties;
namespace Quest.ProjectLucy.UI {
    public class MainForm : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components;
        private Page _activePage;
        public MainForm(Page firstPage) {
            Controls.Add(firstPage);
            _activePage = firstPage;
            InitializeComponent();
            Icon = Resources.ProjectLucy;
        }
        public void NavigateTo(Page page) {
            // Returning early stops the current page from being hidden right after it is shown.
            if (_activePage == page)
                return;
            // A page that is already in Controls was hidden when it was left, so it is shown
            // again.
            if (!Controls.Contains(page))
                Controls.Add(page);
            else
                page.Show();
            if (_activePage != null)
                _activePage.Hide();
            _activePage = page;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 332);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Project Lucy";
            this.ResumeLayout(false);
        }
    }
}
