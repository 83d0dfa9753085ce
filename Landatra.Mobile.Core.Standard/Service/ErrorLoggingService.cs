/*
 * Writes an exception's message and stack trace as two separate error entries to the MvvmCross
 * log, resolving the logger from the container for each entry. The work runs on a thread-pool task
 * that Log awaits. A null exception writes nothing.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Landatra.Mobile.Core.Standard.Interface.Service;

namespace Landatra.Mobile.Core.Standard.Service
{
    public class ErrorLoggingService : IErrorLoggingService
    {
        public async Task Log(Exception exception)
        {
            await Task.Run(() =>
            {
                if (exception == null)
                {
                    return;
                }
                Mvx.IoCProvider.Resolve<IMvxLog>().Error("Exception > Message > {0}", exception.Message);
                Mvx.IoCProvider.Resolve<IMvxLog>().Error("Exception > StackTrace > {0}", exception.StackTrace);

            });
        }
    }
}
