/*
 * Decodes a base64 string into a bitmap and sets it on the bound image view. Empty input returns
 * early and keeps the current image, and any exception from decoding or setting is written to the
 * console.
 */
using System;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using Landatra.Mobile.Core.Standard.Helper;

namespace Landatra.Mobile.Android.Standard.CustomBinding
{
    /// <summary>
    /// "ImageFromBase" in layouts: shows an image given as base64, with or without its "data:"
    /// prefix.
    /// </summary>
    public class ImageFromBase : MvxTargetBinding<ImageView, string>
    {
        public ImageFromBase(ImageView target) : base(target)
        {
        }

        protected override void SetValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            try
            {
                // IndexOf returns -1 when there is no comma, so the +1 makes Substring start at 0
                // and the whole string is used; "data:image/png;base64,AAAA" gives "AAAA".
                var bytes = Extension.GetBytesFromBase64(value.Substring(value.IndexOf(',') + 1));
                Target.SetImageBitmap(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
            }
            catch (Exception e)
            {
                Console.WriteLine("~~Error : {0}", e);
            }
        }
    }
}
