using System;
using Landatra.Mobile.Core.Standard.AppData;

namespace Landatra.Mobile.Core.Standard.Exceptions
{
    /// <summary>
    /// Thrown by HttpService before any request when the connectivity check reports no connection.
    /// Fixed message, the same text as MessageConstant.NoInternetConnectionMessage.
    /// </summary>
    public class NoInterntException : Exception
    {
        public NoInterntException() : base(MessageConstant.NoInternetConnectionMessage)
        {
        }
    }
}
