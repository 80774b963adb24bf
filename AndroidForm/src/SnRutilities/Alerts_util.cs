/*
 * Shows a question on the current main page from the main thread and then runs the accepted or
 * declined callback according to the answer. The call returns at once, before the user answers.
 */
using System;
using Xamarin.Forms;

namespace AndroidForm.SnRutilities
{
    public static class Alerts_util
    {
        /// <summary>
        /// With zorunlu = 1 only the accept button is offered, so the question cannot be put off.
        /// </summary>
        public static void AskForAction(Action accepted, Action declined, string message, string title, string accept, string cancel, int zorunlu = 0)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (zorunlu == 1)
                {
                    // The one-button alert only finishes when it is dismissed, so any dismissal
                    // counts as acceptance.
                    await Application.Current.MainPage.DisplayAlert(title, message, accept);
                    accepted?.Invoke();
                }
                else if (await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel))
                {
                    accepted?.Invoke();
                }
                else
                {
                    declined?.Invoke();
                }
            });
        }
    }
}
