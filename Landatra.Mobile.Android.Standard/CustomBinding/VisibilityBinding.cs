using Android.Views;
using MvvmCross.Binding.Bindings.Target;

namespace Landatra.Mobile.Android.Standard.CustomBinding
{
    /// <summary>
    /// "Visibility" in layouts: true shows the view, false removes it from the layout.
    /// </summary>
    public class VisibilityBinding : MvxTargetBinding<View, bool>
    {
        public VisibilityBinding(View target) : base(target)
        {
        }

        protected override void SetValue(bool value)
        {
            Target.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
