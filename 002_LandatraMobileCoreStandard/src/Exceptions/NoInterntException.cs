using System;

namespace Landatra.Mobile.Core.Standard.Exceptions
{
    /// <summary>
    /// Thrown by HttpService before any request when the connectivity check reports no connection.
    /// </summary>
    public class NoInterntException : Exception
    {
        public NoInterntException() : base("No internet available")
        {
        }
    }
}
