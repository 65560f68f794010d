/*
 * Starts the application through its real entry point and reads its windows with Ui.WhenOpen, then
 * checks the time-remaining format and page navigation directly. The start tests show the
 * connection string taken from the ConnectionString environment variable when it is set, which the
 * program then clears, and from the argument otherwise.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Quest.ProjectLucy;
using Quest.ProjectLucy.Helpers;
using Quest.ProjectLucy.UI;
using Quest.ProjectLucy.WinFormsApp;
using Xunit;

namespace ProjectLucy.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Invokes the application assembly's entry point with the arguments as its one string
        /// array; with no arguments it gets an empty array.
        /// </summary>
        static void Main(params string[] args)
        {
            typeof(AppController).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void StartsOnTheConfigurationPageWithTheConnectionString()
        {
            Environment.SetEnvironmentVariable("ConnectionString", "Data Source=from-environment");
            string shown = Ui.WhenOpen<MainForm>(() => Main("Data Source=from-argument"), form =>
            {
                Page page = Ui.ActivePage(form);
                return page.Name + ": " + Ui.Find<ComboBox>(page, "cmbDuration").Text + " of " + Ui.Find<ComboBox>(page, "cmbDuration").Items.Count
                    + ", " + Ui.Find<ComboBox>(page, "cmbMaxSize").Text + " of " + Ui.Find<ComboBox>(page, "cmbMaxSize").Items.Count;
            });
            // Page name, then each combo box's shown text and item count.
            Assert.Equal("TraceConfigurationPage:   1 hour of 9, No limit of 6", shown);
            Assert.Equal("Data Source=from-environment", Configuration.ConnectionString);
            Assert.Null(Environment.GetEnvironmentVariable("ConnectionString"));

            // The first run cleared the variable, so this run takes the argument; the window is
            // only closed.
            Ui.WhenOpen<MainForm>(() => Main("Data Source=from-argument"), form => null);
            Assert.Equal("Data Source=from-argument", Configuration.ConnectionString);
        }

        [Fact]
        public void WithoutAConnectionStringShowsTheNotice()
        {
            Environment.SetEnvironmentVariable("ConnectionString", null);
            string shown = Ui.WhenOpen<LaunchedOutsideMgmtStudio>(() => Main(), Ui.AllText);
            Assert.Contains("Right-click on a server in the Object Explorer window", shown);
        }

        [Fact]
        public void AnUnhandledErrorShowsItsText()
        {
            Environment.SetEnvironmentVariable("ConnectionString", null);
            // Main blocks in the message loop, so a Windows Forms timer ticking on that thread
            // clicks Start on the first visible main form and stops itself so it clicks once.
            var start = new Timer { Interval = 100 };
            start.Tick += (sender, e) =>
            {
                foreach (MainForm form in Application.OpenForms.OfType<MainForm>().Where(form => form.Visible))
                {
                    start.Stop();
                    Ui.Click(Ui.ActivePage(form), "btnStart");
                }
            };
            start.Start();
            // The argument is not a valid connection string, and the error window is expected to
            // show an ArgumentException.
            string shown = Ui.WhenOpen<UnknownErrorForm>(() => Main("not a connection string"), form => Ui.Find<TextBox>(form, "txtError").Text);
            start.Dispose();
            Assert.Contains("System.ArgumentException", shown);
        }

        /// <summary>
        /// 26 * 3600 + 184 is 93784 seconds: one day of 86400 leaves 7384, which is 02:03:04; one
        /// day is singular, two plural, and a negative span shows as zero.
        /// </summary>
        [Theory]
        [InlineData(-5, "00:00:00")]
        [InlineData(3599, "00:59:59")]
        [InlineData(26 * 3600 + 184, "1 day 02:03:04")]
        [InlineData(2 * 86400, "2 days 00:00:00")]
        public void FormatsTheTimeRemaining(int seconds, string expected)
        {
            Assert.Equal(expected, TimeSpanFormat.FormatTimeRemaining(TimeSpan.FromSeconds(seconds)));
        }

        [Fact]
        public void NavigationKeepsEachPageAndItsState()
        {
            var first = new TraceConfigurationPage();
            var second = new TraceFinishedPage();
            using (var form = new MainForm(first))
            {
                form.Show();
                Ui.Find<TextBox>(first, "txtFolder").Text = "/kept";
                // Navigating twice to the same page leaves it the one visible page; the first page
                // keeps its folder text, and the hidden page stays among the form's controls.
                form.NavigateTo(second);
                form.NavigateTo(second);
                Assert.Same(second, Ui.ActivePage(form));
                form.NavigateTo(first);
                Assert.Same(first, Ui.ActivePage(form));
                Assert.Equal("/kept", Ui.Find<TextBox>(first, "txtFolder").Text);
                Assert.Contains(second, form.Controls.Cast<Control>());
            }
        }
    }
}
