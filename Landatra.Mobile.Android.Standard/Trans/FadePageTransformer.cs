/*
 * Fades each ViewPager page, and the ImageView at the list index given by the page's Tag,
 * according to how far the page is from the centre. Alpha falls linearly from 1 at position 0 to
 * MinAlpha at position ±1. A page exactly at position 1 is hidden completely.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using AndroidX.ViewPager.Widget;


namespace Landatra.Mobile.Android.Standard.Trans
{
    public class FadePageTransformer : Java.Lang.Object, ViewPager.IPageTransformer
    {
        private readonly List<ImageView> _images;
        private float MinAlpha;
        private int previouSlidePosition = -10;
        private float previous_alpha = -11f;

        public FadePageTransformer(List<ImageView> images)
        {
            _images = images;
            MinAlpha = 0.1f;
        }

        public void TransformPage(global::Android.Views.View view, float position)
        {
            // The Tag must convert to an integer that is a valid index into _images, or the
            // lookups below throw.
            var vwPosition = Convert.ToInt32(view.Tag);
            if (position == 1)
            {
                view.Alpha = 0f;
                _images[vwPosition].Alpha = 0f;
                return;
            }

            // Example: position -0.5 gives opacity 0.5, then alpha 0.1 + 0.9 × 0.5 = 0.55.
            var opacity = 1 - Math.Abs(position);

            var alpha = MinAlpha + (1 - MinAlpha) * opacity;
            // previous_alpha is one field shared by every page, so a change is applied only when
            // alpha has moved at least 0.1 from the last value set on any page. Its start value of
            // -11 lets the first call through.
            if (alpha >= 0 && alpha <= 1 && Math.Abs(previous_alpha - alpha) >= 0.1)
            {
                previous_alpha = alpha;
                view.Alpha = alpha;
                _images[vwPosition].Alpha = alpha;
            }
        }
    }
}
