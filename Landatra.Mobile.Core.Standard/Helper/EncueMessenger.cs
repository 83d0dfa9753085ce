using System;
using System.Collections.Generic;
using System.Linq;
using Landatra.Mobile.Core.Standard.Enum;

namespace Landatra.Mobile.Core.Standard.Helper
{
    /// <summary>
    /// Process-wide topic messenger. Every published value is also cached until it is read or
    /// cleared, so a subscriber that arrives later can still pull it with GetCacheData.
    /// </summary>
    public static class EncueMessenger
    {
        //subscriber list
        static readonly Dictionary<string, List<EncueMessengerSubscriber>> Subscribes = new Dictionary<string, List<EncueMessengerSubscriber>>();
        /// <summary>
        /// Holds (topic, data) pairs in publish order. The same pair published twice is kept twice.
        /// </summary>
        static readonly List<KeyValuePair<string, string>> CacheData = new List<KeyValuePair<string, string>>();

        /// <summary>
        ///     add the subscriber to the topic if no subscriber with the same name exists
        /// </summary>
        /// <param name="topic"> topic name</param>
        /// <param name="subscriber"> the subscriber (Ojb) </param>
        public static void Subscribe(string topic, EncueMessengerSubscriber subscriber)
        {
            // First subscriber of a topic creates its list. Later subscribers are matched by
            // SubscriberName, so a second one with a name already present is ignored and the first
            // handler stays.
            if (!Subscribes.ContainsKey(topic))
            {
                Subscribes.Add(topic, new List<EncueMessengerSubscriber> { subscriber });
            }
            else if (Subscribes[topic].All(x => x.SubscriberName != subscriber.SubscriberName))
            {
                Subscribes[topic].Add(subscriber);
            }
        }

        public static void UnSubscribe(string topic, string subscriberName)
        {
            if (Subscribes.ContainsKey(topic))
            {
                Subscribes[topic].RemoveAll(t => t.SubscriberName == subscriberName);
                // A topic is dropped once its last subscriber leaves, so a later Publish on it
                // only caches.
                if (Subscribes[topic].Count == 0)
                {
                    Subscribes.Remove(topic);
                }
            }
        }


        /// <summary>
        /// Publish to the subscribers and store the information in the cache
        /// </summary>
        /// <param name="topic"> topic name</param>
        /// <param name="data"> the data </param>
        public static void Publish(string topic, string data)
        {
            // No subscribers: the data is only cached and waits for GetCacheData.
            if (!Subscribes.ContainsKey(topic))
            {
                CacheData.Add(new KeyValuePair<string, string>(topic, data));
            }
            else
            {
                // Handlers run in subscription order. A handler must not subscribe or unsubscribe
                // on this topic while it runs: changing the list ends this foreach with an
                // exception outside the try.
                foreach (var subscribe in Subscribes[topic])
                {
                    try 
                    {
                        // Exceptions from one handler are swallowed so the remaining subscribers
                        // still receive the data. The bool the handler returns is not read.
                        subscribe?.SubscriberFunc.Invoke(data);
                    }
                    catch (Exception )
                    {
                        // ignored
                    }
                }
                // Data is cached even after delivery, so GetCacheData returns it as well.
                CacheData.Add(new KeyValuePair<string, string>(topic, data));

            }
        }

        /// <summary>
        /// Get cache information and remove from the cache
        /// </summary>
        /// <param name="topic">topic name</param>
        /// <returns></returns>
        public static List<string> GetCacheData(string topic)
        {
            // Returns values in publish order and takes them out of the cache. An unknown topic
            // gives an empty list.
            var data = CacheData.Where(x => x.Key == topic).ToList();
            foreach (var d in data)
            {
                CacheData.Remove(d);
            }
            return data.Select(x => x.Value).ToList();
        }


        /// <summary>
        /// Clear All cache data
        /// </summary>
        public static void ClearCash()
        {
            CacheData.Clear();
        }

        /// <summary>
        /// Clear All Subscription
        /// </summary>
        public static void ClearSubscriptions()
        {
            Subscribes.Clear();
        }

        /// <summary>
        /// Clear cached data by topic name
        /// </summary>
        public static void ClearCacheData(string topic)
        {
            // Same removal as GetCacheData, without returning the values.
            var data = CacheData
                .Where(x => x.Key == topic)
                .ToList();
            foreach (var d in data)
            {
                CacheData.Remove(d);
            }
        }

    }
}
