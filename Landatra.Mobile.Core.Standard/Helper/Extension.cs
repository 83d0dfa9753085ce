/*
 * Extension helpers for Unix-second conversion, time-of-day comparison, Base64 decoding and
 * first-match index lookup.
 */
using System;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.Helper
{
    public static class Extension
    {
        public static DateTime FromUnixTime(this long unixTime)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }

        public static long ToUnixTime(this DateTime date)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Subtraction ignores DateTimeKind, so pass a UTC date; Convert.ToInt64 rounds
            // fractional seconds to the nearest whole second, so 1.6 s gives 2.
            return Convert.ToInt64((date - epoch).TotalSeconds);
        }
        public static int DateCompareUpToSecond(DateTime date1, DateTime date2)
        {
            // Round-tripping through the culture's long time pattern drops the date and the
            // sub-second part, so 10:00:05.9 on one day and 10:00:05.1 on another compare as 0.
            string sdate1 = date1.ToString("T");//Convert your dates to string using Tstring formatter
            string sdate2 = date2.ToString("T");

            DateTime dt1 = Convert.ToDateTime(sdate1);
            DateTime dt2 = Convert.ToDateTime(sdate2);

            return DateTime.Compare(dt1, dt2);
        }

        public static byte[] GetBytesFromBase64(string base64String)
        {
            return Convert.FromBase64String(base64String);
        }
        
        public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            if (items == null) {
                throw new ArgumentNullException("items");
            }

            if (predicate == null) {
                throw new ArgumentNullException("predicate");
            }

            var retVal = 0;

            // This returns the zero-based position of the first match and stops there, or -1 when
            // nothing matches.
            foreach (var item in items)
            {
                if (predicate(item)) {
                    return retVal;
                }
                retVal++;
            }

            return -1;
        }
    }
}
