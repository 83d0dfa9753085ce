/*
 * One FAQ entry that can serve as a navigation parameter through IParam; IsLastItem is a plain
 * flag set from outside.
 */
using Landatra.Mobile.Core.Standard.Interface;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class FaqModel : IParam
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public bool IsLastItem { get; set; }
    }
}
