/*
 * Thin helpers that send App Center analytics events, each with exactly one property. The
 * overloads differ only in how the property value is built: a plain string, two strings joined by
 * a space, or an enum's name. One variant also writes the event to the Serilog log.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Serilog;

namespace MinoNia.App.Core
{
    public static class AppcenterAnalytics
    {
        /// <summary>
        /// The dictionary holds just this one property name and value pair.
        /// </summary>
        public static void TrackEvent(string eventName, string propertyName, string propertyValue)
        {
            Analytics.TrackEvent(eventName, new Dictionary<string, string>
            {
                { propertyName, propertyValue }
            });
        }

        /// <summary>
        /// Sends the event first, then logs it as "event - property value" at Information level.
        /// </summary>
        public static void TrackAndLogEvent(string eventName, string propertyName, string propertyValue)
        {
            TrackEvent(eventName, propertyName, propertyValue);
            Log.Information($"{eventName} - {propertyName} {propertyValue}");
        }

        /// <summary>
        /// Both values go under the one property name, separated by a space.
        /// </summary>
        public static void TrackEvent(string eventName, string propertyName, string firstValue, string secondValue)
        {
            Analytics.TrackEvent(eventName, new Dictionary<string, string>
            {
                { propertyName, $"{firstValue} {secondValue}" }
            });
        }

        /// <summary>
        /// The enum is sent as its ToString name, so a named value appears as that name rather than
        /// as a number.
        /// </summary>
        public static void TrackEvent(string eventName, string propertyName, Enum propertyValue)
        {
            Analytics.TrackEvent(eventName, new Dictionary<string, string>
            {
                { propertyName, propertyValue.ToString() }
            });
        }
    }
}
