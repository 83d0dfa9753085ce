/*
 * Adapts the Facebook SDK login callback to a plain .NET action. Success runs the supplied action,
 * cancel does nothing, and an error shows two alert dialogs through the dialog service resolved
 * from MvvmCross.
 */
using System;
using Java.Lang;
using MvvmCross;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Xamarin.Facebook;

namespace Landatra.Mobile.Android.Standard.Helper
{
    public class FacebookLoginCallback<TResult> :
        Java.Lang.Object, IFacebookCallback where TResult : Java.Lang.Object
    {
        private readonly Action _onSuccess;

        public FacebookLoginCallback(Action onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(Java.Lang.Object obj)
        {
            // The login result object is discarded, so the action receives no data. A null action
            // is allowed and simply skipped.
            _onSuccess?.Invoke();
        }

        public void OnCancel()
        {
        }

        public void OnError(FacebookException fbException)
        {
            // The SDK's own error message is shown first, then a generic retry message.
            Mvx.IoCProvider.Resolve<IDialogService>().Alert(fbException.Message, "EnCue");
            Mvx.IoCProvider.Resolve<IDialogService>().Alert("We can`t connect facebook. Please Try again.", "EnCue");
        }
    }
}
