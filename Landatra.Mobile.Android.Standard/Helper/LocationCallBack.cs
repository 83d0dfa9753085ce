using MvvmCross.Plugin.Messenger;

namespace Landatra.Mobile.Android.Standard.Helper
{
    /// <summary>
    /// Published when the location settings prompt (request code 100) returns; IsSuccess is true
    /// when the user turned location on.
    /// </summary>
    public class LocationCallBack : MvxMessage
    {
        public LocationCallBack(object sender, bool isSuccess) : base(sender)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }
    }
}
