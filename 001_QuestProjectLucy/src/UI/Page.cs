/*
 * Base control for pages; derived pages call the assigned Controller to navigate or retry.
 */
using System.Windows.Forms;
using Quest.ProjectLucy.WinFormsApp;

namespace Quest.ProjectLucy.UI
{
    public class Page : UserControl
    {
        public AppController Controller { get; set; }
    }
}
