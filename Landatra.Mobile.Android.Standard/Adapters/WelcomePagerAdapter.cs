/*
 * Shows the welcome slides in a ViewPager. The constructor pads the list with a copy of each end's
 * neighbour, and InstantiateItem picks the layout by position and fills in each item's title and
 * description. Pages are keyed by their inflated view and removed from the container when
 * destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using Landatra.Mobile.Core.Standard.ViewModel;
using String = System.String;
using View = Android.Views.View;

namespace Landatra.Mobile.Android.Standard.Adapters
{
    public class WelcomePagerAdapter : PagerAdapter
    {
        private readonly Context _context;
        private readonly List<WelcomeSliderItemViewModel> _list;

        public WelcomePagerAdapter(Context context, List<WelcomeSliderItemViewModel> list)
        {
            _context = context;
            _list = list;
            // This changes the caller's list, since _list is the same object. A copy of the last
            // item goes at the front, then the item now at index 1 (the original first) is
            // appended: [A,B,C,D] becomes [D,A,B,C,D,A]. An empty list throws in Last().
            list.Insert(0, list.Last());
            list.Add(list[1]);
        }
        
        public override bool IsViewFromObject(View view, Object @object)
        {
            return view == @object;
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            // With four original items, positions 1 and 5 both hold the original first item, so
            // both copies get the casing layout.
            var layoutId = position == 1 || position == 5
                ? Resource.Layout.pager_slide__welcome_casing
                : Resource.Layout.pager_slide__welcome;
            var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
            var view = inflater.Inflate(layoutId, container, false);
            view.Tag = position;

            var item = _list[position];
            view.FindViewById<TextView>(Resource.Id.tv_title).Text = item.Title;
            view.FindViewById<TextView>(Resource.Id.tv_description).Text = item.Description;

            // Only the page at position 3 gets new layout parameters: full width, wrapped height,
            // and a 16-pixel top margin on its description.
            if (position == 3)
            {
                var tvDescription = view.FindViewById<TextView>(Resource.Id.tv_description);
                var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent);
                layoutParams.SetMargins(layoutParams.MarginStart, 16, layoutParams.RightMargin, layoutParams.BottomMargin);
                tvDescription.LayoutParameters = layoutParams;
            }

            container.AddView(view);
            return view;
        }

        /// <summary>
        /// This includes the two padding copies, so four original items give a count of 6.
        /// </summary>
        public override int Count => _list.Count;

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            var view = (View)@object;
            container.RemoveView(view);
        }
    }
}
