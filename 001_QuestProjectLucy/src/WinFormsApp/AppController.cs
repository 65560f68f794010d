/*
 * Moves the main form between trace pages, creating each page on first use and reusing it
 * afterwards. Init must run first, because every Show method navigates through _mainForm.
 * StartTracing checks permissions and then starts a trace. On failure it shows an error page, and
 * on success it shows the in-progress page. The configuration from each attempt is kept so that
 * Retry can run StartTracing again with it.
 */
namespace Quest.ProjectLucy.WinFormsApp
{
    using System.Windows.Forms;

    using Quest.ProjectLucy.Trace;
    using Quest.ProjectLucy.UI;

    public class AppController
    {
        TraceConfigurationPage _traceConfigurationPage;
        TraceInProgressPage _traceInProgressPage;
        TraceFinishedPage _traceFinishedPage;

        UnableToConnectPage _unableToConnectPage;
        UnableToCreateTraceFilePage _unableToCreateTraceFilePage;

        MainForm _mainForm;

        /// <summary>
        /// Set at the start of each StartTracing call, before any check, so Retry repeats even an
        /// attempt that failed early.
        /// </summary>
        TraceConfiguration _traceConfigurationForRetry;
        Trace _trace;

        public Form Init()
        {
            _traceConfigurationPage = new TraceConfigurationPage {Controller = this};

            _mainForm = new MainForm(_traceConfigurationPage);
            return _mainForm;
        }

        public void ShowTraceConfigurationPage()
        {
            if (_traceConfigurationPage == null)
            {
                _traceConfigurationPage = new TraceConfigurationPage {Controller = this};
            }

            _mainForm.NavigateTo(_traceConfigurationPage);
        }

        public void ShowTraceInProgressPage()
        {
            if (_traceInProgressPage == null)
            {
                _traceInProgressPage = new TraceInProgressPage {Controller = this};
            }

            // Runs on every show, so the reused page follows the current trace.
            _traceInProgressPage.Init(_trace);

            _mainForm.NavigateTo(_traceInProgressPage);
        }

        public void ShowTraceFinishedPage()
        {
            if (_traceFinishedPage == null)
            {
                _traceFinishedPage = new TraceFinishedPage {Controller = this};
            }

            // _trace comes only from StartTracing, so a trace must have been started before this
            // page is shown.
            _traceFinishedPage.Init(_trace.Path);

            _mainForm.NavigateTo(_traceFinishedPage);
        }

        public void StartTracing(TraceConfiguration traceConfiguration)
        {
            _traceConfigurationForRetry = traceConfiguration;

            var tracing = new Tracing();

            if(!tracing.CheckPermissions()) {
                ShowUnableToConnectPage();
                return;
            }

            string errorMessage;
            if (!tracing.Start(traceConfiguration, out _trace, out errorMessage))
            
            {
                // The trace's Path is read even when Start fails, so the page can name the file it
                // could not create.
                ShowUnableToCreateTraceFilePage(_trace.Path, errorMessage);
            } 
            else 
            {
                ShowTraceInProgressPage();
            }

        }

        public void Retry()
        {
            StartTracing(_traceConfigurationForRetry);
        }

        void ShowUnableToConnectPage()
        {
            if (_unableToConnectPage == null)
            {
                // ServerName is read only when the page is first created, so a later
                // ConnectionString change won't show here.
                _unableToConnectPage = new UnableToConnectPage { Controller = this, ServerName = Configuration.ServerName };
            }

            _mainForm.NavigateTo(_unableToConnectPage);
        }

        void ShowUnableToCreateTraceFilePage(string traceFilePath, string errorMessage)
        {
            if (_unableToCreateTraceFilePage == null)
            {
                _unableToCreateTraceFilePage = new UnableToCreateTraceFilePage { Controller = this };
            }
            // Runs on every show, so a reused page shows the latest path and message.
            _unableToCreateTraceFilePage.Init(traceFilePath, errorMessage);

            _mainForm.NavigateTo(_unableToCreateTraceFilePage);
        }
    }
}
