/*
 * Launcher activity that shows a splash layout, fades in a description text and plays a
 * frame-by-frame logo animation. The logo loop runs on a background task and posts each frame to
 * the UI thread. After the last frame it starts the static-links download and then the MvvmCross
 * app start. NoHistory keeps this activity out of the back stack.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MvvmCross;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Landatra.Mobile.Core.Standard;
using Landatra.Mobile.Core.Standard.Interface.Service;
using System;
using System.Threading.Tasks;
using Environment = System.Environment;
using Exception = Java.Lang.Exception;
using Object = Java.Lang.Object;
using String = Java.Lang.String;
using Task = System.Threading.Tasks.Task;

namespace Landatra.Mobile.Android.Standard
{
    [Activity( MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, Icon = "@drawable/ic_launcher_icon")]
    public class SplashScreen : MvxSplashScreenActivity<Setup, App>
    {
        private TextView _tvDescription;
        /// <summary>
        /// Frames are drawn at even indices only: with a step of 2 and a bound of 91, indices 0, 2,
        /// …, 90 give 46 frames, about 46 × 60 ms ≈ 2.8 s.
        /// </summary>
        private const int TotalLogoFrames = 91;
        public SplashScreen() : base(Resource.Layout.SplashScreen)
        {
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            InitializeViews();
            MvxSetupSingleton.Instance.InitializeAndMonitor(this);
            StartTextAnimation();
            StartLogoAnimation();
        }
        private void InitializeViews()
        {
            _tvDescription = FindViewById<TextView>(Resource.Id.tvDescription);
            // If the layout has no tvDescription view, both this step and the text animation are
            // skipped.
            if (_tvDescription != null)
                _tvDescription.Visibility = ViewStates.Invisible;
        }
        private void StartTextAnimation()
        {
            if (_tvDescription == null)
            {
                return;
            }
            var alphaAnimation = new AlphaAnimation(0, 1);
            alphaAnimation.Duration = 3000;
            // The view starts Invisible, so setting it Visible when the 3000 ms fade ends keeps
            // the text shown after the animation stops.
            alphaAnimation.AnimationEnd += (s, e) =>
            {
                _tvDescription.Visibility = ViewStates.Visible;
            };
            _tvDescription.StartAnimation(alphaAnimation);
        }
        private void StartLogoAnimation()
        {
            // Only exceptions thrown before the background task starts, such as from finding the
            // image view, reach the catch below; errors inside the task are handled within it.
            try
            {
                ImageView  imageView = (ImageView)this.FindViewById(Resource.Id.ivStartUpImage);
                Task.Run(async () =>
                {
                    for(var i = 0; i < TotalLogoFrames; i = i + 2)
                    {
                        try
                        {
                            await Task.Delay(60);
                            // The drawable is looked up by name, "enque_" plus the frame index, so
                            // index 4 gives "enque_4". The per-frame catch lets a failing frame be
                            // skipped without ending the loop.
                            var id = Resources.GetIdentifier("enque_" + String.ValueOf(i), "drawable", PackageName);
                            RunOnUiThread(() => {
                                imageView.SetImageResource(id);
                            });
                        }
                        catch (System.Exception)
                        {
                        }
                    }

                    // After the loop the image is set once more to frame 90, the loop's last
                    // index. Then, on the UI thread, the static links download begins and the app
                    // start runs with a null hint.
                    var lastImageId = Resources.GetIdentifier("enque_" + String.ValueOf(90), "drawable", PackageName);  
                    // This try covers only the posting of the lambda; the lambda body runs later
                    // on the UI thread, outside this handler.
                    try
                    {
                        RunOnUiThread(() => {
                            imageView.SetImageResource(lastImageId);
                            IStaticDataService staticDataService = Mvx.IoCProvider.Resolve<IStaticDataService>();
                            staticDataService.DownloadStaticLinks();
                            IMvxAppStart mvxAppStart = Mvx.IoCProvider.Resolve<IMvxAppStart>();
                            mvxAppStart.Start(null);
                        });
                    }
                    catch (System.Exception ex)
                    {
                        Console.WriteLine(ex);
                        throw;
                    }
                });
            }
            catch (Resources.NotFoundException)
            {
            }
        }
    }
}
