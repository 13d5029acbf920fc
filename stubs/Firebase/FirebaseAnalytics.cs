// Stand-in for Firebase's Firebase.Analytics.FirebaseAnalytics and Parameter: events and user data are written to the log.
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>An event parameter: a name with a text or whole value.</summary>
    public partial class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }

        public override string ToString()
        {
            return Name + "=" + System.Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// No analytics service: each call is written to the log via Debug.Log. The name constants are
    /// the lower_snake form of their names (EventLevelUp = "level_up").
    /// </summary>
    public static partial class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventLevelUp = "level_up";
        public const string EventPresentOffer = "present_offer";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";

        public const string ParameterCharacter = "character";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterTransactionId = "transaction_id";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        public const string UserPropertySignUpMethod = "sign_up_method";

        private static bool collectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collectionEnabled = enabled;
            Debug.Log("FirebaseAnalytics: collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void SetUserId(string userId)
        {
            Write("user id = " + userId);
        }

        public static void SetUserProperty(string name, string property)
        {
            Write("user property " + name + " = " + property);
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Write("screen " + screenName + " (" + screenClass + ")");
        }

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        /// <summary>
        /// Nothing is queued or sent anywhere in this stub: the event is only formatted into one
        /// log line. Event and parameter names are not checked either, unlike Firebase Analytics,
        /// which enforces limits on name length and parameter count and drops events that break
        /// them.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var text = new StringBuilder("event ").Append(name);
            foreach (Parameter parameter in parameters)
            {
                text.Append(' ').Append(parameter);
            }
            Write(text.ToString());
        }

        private static void Write(string message)
        {
            if (collectionEnabled)
            {
                Debug.Log("FirebaseAnalytics: " + message);
            }
        }
    }
}
