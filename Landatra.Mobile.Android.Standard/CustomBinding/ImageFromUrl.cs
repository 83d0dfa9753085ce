using System;
using System.Net.Http;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace Landatra.Mobile.Android.Standard.CustomBinding
{
    /// <summary>
    /// "ImageFromUrl" in layouts: downloads the image at the bound address and shows it; a failed
    /// download leaves the view as it was.
    /// </summary>
    public class ImageFromUrl : MvxTargetBinding<ImageView, string>
    {
        private static readonly HttpClient Client = new HttpClient();

        public ImageFromUrl(ImageView target) : base(target)
        {
        }

        protected override async void SetValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            try
            {
                var bytes = await Client.GetByteArrayAsync(value);
                var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                Target.Post(() => Target.SetImageBitmap(bitmap));
            }
            catch (Exception e)
            {
                Console.WriteLine("~~Error : {0}", e);
            }
        }
    }
}
