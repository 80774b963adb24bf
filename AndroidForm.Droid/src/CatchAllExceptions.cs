/*
 * Holds handlers for unhandled AppDomain exceptions and unobserved task exceptions. Each handler
 * wraps the original exception in a new Exception named after the handler. LogUnhandledException
 * writes a timestamped report to the Android error log and then shows it in an alert on the
 * current main page.
 */
using Android.Util;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AndroidForm.Droid
{
    public static class CatchAllExceptions
    {
        public static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            LogUnhandledException(new Exception(nameof(TaskSchedulerOnUnobservedTaskException), unobservedTaskExceptionEventArgs.Exception));
        }

        public static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject need not be an Exception. When it is not, the as-cast gives null and
            // the wrapper has no inner exception.
            LogUnhandledException(new Exception(nameof(CurrentDomainOnUnhandledException), unhandledExceptionEventArgs.ExceptionObject as Exception));
        }

        internal static void LogUnhandledException(Exception exception)
        {
            try
            {
                string errorMessage = String.Format(
                     "Time: {0}\r\nError: Unhandled Exception\r\n{1}",
                     DateTime.Now,
                     exception.ToString());
                // The report is logged first, since the alert throws when there is no current
                // application or main page.
                Android.Util.Log.Error("Crash Report", errorMessage);
                Application.Current.MainPage.DisplayAlert("HATA", errorMessage, "X");
            }
            catch
            {
                // just suppress any error logging exceptions
            }
        }
    }
}
