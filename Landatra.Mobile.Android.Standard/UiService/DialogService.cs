/*
 * Turns Android alert dialogs into awaitable tasks. Every public method funnels into Show, which
 * builds the dialog on the current top activity's UI thread and returns a task that a button tap
 * completes. Confirmations resolve true for the positive button and false for the negative one.
 * Alerts have only a positive button.
 */
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Landatra.Mobile.Android.Standard.UiService
{
    /// <summary>
    /// Shows alerts and confirmations on the top activity; each task completes when a button is
    /// tapped.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            return Show(message, title, okText, cancelText);
        }

        public Task<bool> ConfirmSingleButton(string message, string title, string okText = null)
        {
            // A null okText falls back to "OK". With no cancel text only the positive button
            // exists, so the result can only be true.
            return Show(message, title, okText ?? "OK", null);
        }

        public Task Alert(string message, string title)
        {
            return Show(message, title, "OK", null);
        }

        public Task Alert(string message, string title, object customButton)
        {
            // The button label comes from the object's ToString, and a null object gives "OK".
            return Show(message, title, customButton?.ToString() ?? "OK", null);
        }

        private static Task<bool> Show(string message, string title, string okText, string cancelText)
        {
            var result = new TaskCompletionSource<bool>();
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            activity.RunOnUiThread(() =>
            {
                // SetCancelable(false) stops back presses and outside taps from closing the
                // dialog, so the task only completes when a button is tapped.
                var builder = new AlertDialog.Builder(activity)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetCancelable(false)
                    .SetPositiveButton(okText, (s, e) => result.TrySetResult(true));
                // A null cancelText means no negative button, and the task can then only complete
                // with true.
                if (cancelText != null)
                {
                    builder.SetNegativeButton(cancelText, (s, e) => result.TrySetResult(false));
                }
                builder.Create().Show();
            });
            return result.Task;
        }
    }
}
