/*
 * Sends unhandled exceptions from the Windows Forms UI thread and from any other thread in the app
 * domain to a modal error dialog that shows the exception text. AddHandlers must run before any
 * form is created, because setting the unhandled-exception mode after a window exists throws.
 */
using System;
using System.Windows.Forms;
using Quest.ProjectLucy.UI;

namespace Quest.ProjectLucy
{
    public class GlobalExceptionHandler
    {
        public static void AddHandlers()
        {
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(App_ThreadException);
            // CatchException routes UI-thread exceptions to App_ThreadException instead of the
            // default Windows Forms dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }


        private static void App_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs t)
        {
            ShowErrorForm(t.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = null;

            // ExceptionObject need not be an Exception; a failed cast leaves ex null, and the
            // dialog then shows an empty string.
            try
            {
                ex = (Exception)e.ExceptionObject;
            }
            catch
            { }

            ShowErrorForm(ex);
        }

        public static void ShowErrorForm(Exception exception)
        {
            var form = new UnknownErrorForm(exception == null ? "" : exception.ToString());
            form.ShowDialog();
        }

    }
}
