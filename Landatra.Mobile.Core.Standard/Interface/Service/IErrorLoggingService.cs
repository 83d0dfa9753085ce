/*
 * A contract for recording an exception through a single awaitable Log call.
 */
using System;
using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
   public interface IErrorLoggingService
    {
        Task Log(Exception exception);
    }
}
