using System.Collections.Generic;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using Landatra.Mobile.Core.Standard.AppData;

namespace Landatra.Mobile.Android.Standard.CustomBinding
{
    /// <summary>
    /// "InputStates" in layouts, bound to a view model's ValidationErrors. The field's tag names its
    /// validation key (the AppConstant keys); an error for it shows the message and the error icon,
    /// a filled field without error shows the success icon.
    /// </summary>
    public class EditTextStatusIconBinding : MvxTargetBinding<EditText, Dictionary<string, string>>
    {
        public EditTextStatusIconBinding(EditText target) : base(target)
        {
        }

        protected override void SetValue(Dictionary<string, string> value)
        {
            var key = Target.Tag?.ToString() ?? string.Empty;
            if (value != null && value.TryGetValue(key, out var error))
            {
                Target.Error = error;
                SetIcon(AppConstant.ErrorImageName);
            }
            else
            {
                Target.Error = null;
                SetIcon(string.IsNullOrEmpty(Target.Text) ? null : AppConstant.SuccessImageName);
            }
        }

        private void SetIcon(string drawableName)
        {
            var context = Target.Context;
            var id = drawableName == null ? 0 : context.Resources.GetIdentifier(drawableName, "drawable", context.PackageName);
            Target.SetCompoundDrawablesWithIntrinsicBounds(0, 0, id, 0);
        }
    }
}
