using System;

namespace Landatra.Mobile.Core.Standard.Exceptions
{
    /// <summary>
    /// Fixed message, the same text as MessageConstant.NoInternetConnectionMessage. Keep both in
    /// step.
    /// </summary>
    public class NoInterntException : Exception
    {
        public NoInterntException() : base("Please check your internet connection.")
        {
        }
    }
}
