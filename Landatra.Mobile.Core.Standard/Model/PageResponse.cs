/*
 * One page of items in List, together with a separate Total count.
 */
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class PageResponse<T>
    {
        public List<T> List { get; set; }
        public int Total { get; set; }
    }
}
