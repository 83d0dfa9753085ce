using Android.Content;
using Android.Util;
using Android.Widget;

namespace Landatra.Mobile.Android.Standard.Helper.CustomControl
{
    /// <summary>
    /// A text view for the timeline rows, whose text reads bottom to top.
    /// </summary>
    public class VerticalTextView : TextView
    {
        public VerticalTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Rotation = -90;
        }
    }
}
