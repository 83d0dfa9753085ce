/*
 * Pairs a subscriber name with a callback that takes a string and returns a bool.
 */
using System;

namespace Landatra.Mobile.Core.Standard.Helper
{
    public class EncueMessengerSubscriber
    {
        public Func<string, bool> SubscriberFunc { get; set; }

        public string SubscriberName { get; set; }
    }
}
