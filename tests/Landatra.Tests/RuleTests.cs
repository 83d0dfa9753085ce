/*
 * Checks small rules that need no device: when PresentationParams counts as empty, how status and
 * state combine into IsLive and CanSync, how the messenger delivers to named subscribers, and the
 * Unix time conversions.
 */
using System;
using System.Collections.Generic;
using Landatra.Mobile.Core.Standard.Helper;
using Landatra.Mobile.Core.Standard.Model;
using Xunit;

namespace Landatra.Tests
{
    public class RuleTests
    {
        [Fact]
        public void PresentationParamsIsNullWhenTheTargetLacksWhatItNeeds()
        {
            // A slide target needs a performance id. A performance list target needs either the
            // library flag or a latitude, and Lat alone is enough. The home target counts as set
            // with nothing else.
            Assert.True(new PresentationParams().IsNull());
            Assert.True(new PresentationParams { SuccessViewModelName = "PerformanceSlideViewModel" }.IsNull());
            Assert.False(new PresentationParams { SuccessViewModelName = "PerformanceSlideViewModel", PerformanceId = 3 }.IsNull());
            Assert.True(new PresentationParams { SuccessViewModelName = "PerformanceViewModel" }.IsNull());
            Assert.False(new PresentationParams { SuccessViewModelName = "PerformanceViewModel", IsPerformanceLibrary = true }.IsNull());
            Assert.False(new PresentationParams { SuccessViewModelName = "PerformanceViewModel", Lat = 1 }.IsNull());
            Assert.False(new PresentationParams { SuccessViewModelName = "PerformanceViewModel", Lat = -33.45, Lng = -70.66 }.IsNull());
            Assert.False(new PresentationParams { SuccessViewModelName = "HomeViewModel" }.IsNull());
        }

        [Fact]
        public void LiveNeedsPurchasedAndSyncAllowsLiveOrReadyDemo()
        {
            // IsLive needs both Purchased and Live. CanSync is true for a Demo that is Live or
            // Ready, and false for Purchased with Ready or for a Demo with no state.
            Assert.True(new PerformanceModel { Status = "Purchased", PerformanceState = "Live" }.IsLive);
            Assert.False(new PerformanceModel { Status = "Demo", PerformanceState = "Live" }.IsLive);
            Assert.False(new PerformanceModel { Status = "Purchased" }.IsLive);
            Assert.True(new PerformanceModel { Status = "Demo", PerformanceState = "Live" }.CanSync);
            Assert.True(new PerformanceModel { Status = "Demo", PerformanceState = "Ready" }.CanSync);
            Assert.False(new PerformanceModel { Status = "Purchased", PerformanceState = "Ready" }.CanSync);
            Assert.False(new PerformanceModel { Status = "Demo" }.CanSync);
        }

        [Fact]
        public void MessengerDeliversToEachNamedSubscriberOnce()
        {
            // Subscriptions are static, so they are cleared first to keep out subscribers from
            // other tests.
            EncueMessenger.ClearSubscriptions();
            var received = new List<string>();
            // This is published before anyone subscribes, and it does not reach subscribers added
            // later.
            EncueMessenger.Publish("PU", "early");
            EncueMessenger.Subscribe("PU", new EncueMessengerSubscriber { SubscriberName = "slides", SubscriberFunc = d => { received.Add(d); return true; } });
            // A second subscriber under an existing name is not added: "twice 7" is never
            // recorded.
            EncueMessenger.Subscribe("PU", new EncueMessengerSubscriber { SubscriberName = "slides", SubscriberFunc = d => { received.Add("twice " + d); return true; } });
            // A throwing subscriber does not stop delivery to later ones, as "list 7" shows.
            EncueMessenger.Subscribe("PU", new EncueMessengerSubscriber { SubscriberName = "broken", SubscriberFunc = d => throw new InvalidOperationException() });
            EncueMessenger.Subscribe("PU", new EncueMessengerSubscriber { SubscriberName = "list", SubscriberFunc = d => { received.Add("list " + d); return true; } });

            EncueMessenger.Publish("PU", "7");

            Assert.Equal(new[] { "7", "list 7" }, received);

            EncueMessenger.UnSubscribe("PU", "slides");
            EncueMessenger.UnSubscribe("PU", "broken");
            EncueMessenger.UnSubscribe("PU", "list");
            EncueMessenger.Publish("PU", "8");
            // With every name unsubscribed, publishing adds nothing.
            Assert.Equal(2, received.Count);
        }

        [Fact]
        public void UnixTimeIsSecondsSinceTheUtcEpoch()
        {
            // 86400 seconds is one day, and the result is UTC.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), 86400L.FromUnixTime());
            Assert.Equal(DateTimeKind.Utc, 0L.FromUnixTime().Kind);
            Assert.Equal(86400L, new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToUnixTime());
            // 1.5 seconds converts to 2, so fractions are rounded rather than cut off.
            Assert.Equal(2L, new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc).ToUnixTime());
        }
    }
}
