using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace Landatra.Mobile.Android.Standard.CustomBinding
{
    /// <summary>
    /// "ShowKeyboard" in layouts: true focuses the field and opens the soft keyboard on it, false
    /// closes the keyboard.
    /// </summary>
    public class ShowKeyboardBinding : MvxTargetBinding<EditText, bool>
    {
        public ShowKeyboardBinding(EditText target) : base(target)
        {
        }

        protected override void SetValue(bool value)
        {
            var inputMethodManager = (InputMethodManager)Target.Context.GetSystemService(Context.InputMethodService);
            if (value)
            {
                Target.RequestFocus();
                inputMethodManager.ShowSoftInput(Target, ShowFlags.Implicit);
            }
            else
            {
                inputMethodManager.HideSoftInputFromWindow(Target.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
