using System;

namespace Landatra.Mobile.Core.Standard.Exceptions
{
    /// <summary>
    /// Carries the server's error messages joined by commas, built by HttpService from a non-OK
    /// response body. Carries the caller's message unchanged. No inner exception is kept.
    /// </summary>
    public class ServerErrorException : Exception
    {
        public ServerErrorException(string message) : base(message)
        {
        }
    }
}
