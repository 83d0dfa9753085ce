/*
 * Bare activity whose creation only calls the base Activity implementation.
 */
using Android.App;
using Android.OS;

namespace Landatra.Mobile.Android.Standard
{
    public class MainActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
