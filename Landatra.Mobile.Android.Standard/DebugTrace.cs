/*
 * Empty class with a parameterless constructor and no state or behavior.
 */
using MvvmCross.Logging;

namespace Landatra.Mobile.Android.Standard
{
    public class DebugTrace
    {
        public DebugTrace()
        {
        }
    }
}
