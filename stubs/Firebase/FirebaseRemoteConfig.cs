// Stand-in for Firebase's Firebase.RemoteConfig: values come from the defaults set; a fetch completes at once, reaches no server and brings nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Invalid,
        Throttled,
        Error
    }

    public partial struct ConfigInfo
    {
        internal ConfigInfo(LastFetchStatus status, FetchFailureReason reason)
        {
            LastFetchStatus = status;
            LastFetchFailureReason = reason;
            ThrottledEndTime = DateTime.MinValue;
        }

        public LastFetchStatus LastFetchStatus { get; private set; }
        public FetchFailureReason LastFetchFailureReason { get; private set; }

        /// <summary>Never throttled here.</summary>
        public DateTime ThrottledEndTime { get; private set; }
    }

    /// <summary>A config value as text; the typed views parse that text (0 or empty where it does not parse).</summary>
    public partial struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue
        {
            get { return text ?? string.Empty; }
        }

        public long LongValue
        {
            get
            {
                long value;
                if (long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }
                double d;
                return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0L;
            }
        }
    }

    public static partial class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static ConfigInfo info = new ConfigInfo(LastFetchStatus.Pending, FetchFailureReason.Invalid);

        public static ConfigInfo Info
        {
            get { return info; }
        }

        /// <summary>Replaces the defaults, kept as invariant text.</summary>
        public static void SetDefaults(IDictionary<string, object> defaultValues)
        {
            defaults.Clear();
            if (defaultValues == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in defaultValues)
            {
                defaults[pair.Key] = pair.Value is bool b
                    ? (b ? "true" : "false")
                    : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The default set for the key; an empty value when none was set.</summary>
        public static ConfigValue GetValue(string key)
        {
            string text;
            defaults.TryGetValue(key, out text);
            return new ConfigValue(text);
        }

        /// <summary>
        /// Completes at once. No server is reached, so the fetch is recorded as failed with an error
        /// and brings no values.
        /// </summary>
        public static Task FetchAsync()
        {
            info = new ConfigInfo(LastFetchStatus.Failure, FetchFailureReason.Error);
            return Task.CompletedTask;
        }

        /// <summary>No fetched values exist to activate.</summary>
        public static bool ActivateFetched()
        {
            return false;
        }
    }
}
