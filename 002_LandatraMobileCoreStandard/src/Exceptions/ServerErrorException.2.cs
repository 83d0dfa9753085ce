using System;

namespace Landatra.Mobile.Core.Standard.Exceptions
{
    /// <summary>
    /// Carries the caller's message unchanged. No inner exception is kept.
    /// </summary>
    public class ServerErrorException : Exception
    {
        public ServerErrorException(string message) : base(message)
        {

        }
    }

}
