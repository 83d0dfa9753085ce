/*
 * Shows a non-cancelable "Please Wait..." progress dialog while Visible is true and removes it
 * when Visible is set to false. A non-null dialog field is the visible state.
 */
using Android.App;
using Android.Content;


namespace Landatra.Mobile.Android.Standard.UiService
{
    public class WaitIndicator
    {
        private readonly Context _context;
        private ProgressDialog _progressDialog;

        public WaitIndicator(Context context)
        {
            _context = context;
        }

        public bool Visible
        {
            get => _progressDialog != null;
            set
            {
                // Setting the current value again does nothing. Repeated true calls never stack
                // dialogs, and false while hidden never touches a null dialog.
                if (value == Visible)
                    return;

                if (value)
                    ShowProgress();
                else
                    HideProgress();
            }
        }

        private void ShowProgress()
        {
            _progressDialog = new ProgressDialog(_context);
            _progressDialog.SetMessage("Please Wait...");
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();
        }

        private void HideProgress()
        {
            _progressDialog.Hide();
            _progressDialog.Dismiss();
            // Clearing the field makes Visible report false and lets the next true build a fresh
            // dialog.
            _progressDialog = null;
        }
    }
}
