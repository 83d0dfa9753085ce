/*
 * Keeps a ViewPager looping by jumping from an end page to its twin once a swipe comes to rest.
 * OnPageSelected records the newly selected index, and OnPageScrollStateChanged reads that stored
 * index when the scroll goes idle. The selection callback must therefore run before the idle
 * callback, or the jump is decided on a stale index. Each jump passes false for smooth scrolling,
 * so the page changes without an animation the user could see.
 */
using AndroidX.ViewPager.Widget;


namespace Landatra.Mobile.Android.Standard.Helper
{
    public class CircularViewPagerHandler : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// Index of the last selected page. OnPageSelected writes it, and the idle-state check
        /// reads it; until the first selection it stays 0.
        /// </summary>
        private int _mCurrentPosition;
        private readonly ViewPager _mViewPager;
        private int _mScrollState;

        /// <summary>
        /// Stores the pager that the handler moves. The handler also has to be added as that
        /// pager's page change listener, or none of its callbacks run.
        /// </summary>
        public CircularViewPagerHandler(ViewPager viewPager)
        {
            _mViewPager = viewPager;
        }

        public void OnPageScrollStateChanged(int state)
        {
            // Assumes six pages where 0 and 5 copy the real ends: 5 jumps to 1 and 0 jumps to 4,
            // once the scroll has come to rest.
            if (state != ViewPager.ScrollStateIdle) return;
            if (_mCurrentPosition == 5) _mViewPager.SetCurrentItem(1, false);
            if (_mCurrentPosition == 0) _mViewPager.SetCurrentItem(4, false);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
            _mCurrentPosition = position;
        }

        private void HandleScrollState(int state)
        {
            if (state == ViewPager.ScrollStateIdle)
            {
                SetNextItemIfNeeded();
            }
        }

        private void SetNextItemIfNeeded()
        {
            if (!IsScrollStateSettling())
            {
                HandleSetNextItem();
            }
        }

        private bool IsScrollStateSettling()
        {
            return _mScrollState == ViewPager.ScrollStateSettling;
        }

        private void HandleSetNextItem()
        {
            var lastPosition = _mViewPager.Adapter.Count - 1;
            if (_mCurrentPosition == 0)
            {
                _mViewPager.SetCurrentItem(lastPosition, false);
            }
            else if (_mCurrentPosition == lastPosition)
            {
                _mViewPager.SetCurrentItem(0, false);
            }
        }
    }
}
