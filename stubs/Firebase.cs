// Stand-in for the Firebase SDK (Firebase, Firebase.RemoteConfig, the static API the scripts call), a
// server that is not rebuilt here: written from what FirebaseRemoteConfig.cs and its users call. The
// dependencies are always available. The Remote Config server is a local file of key=value lines,
// named by the setting REMOTE_CONFIG_FILE (else remote_config.txt); with no file the fetch fails and
// the defaults stand.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            // Always answers Available at once, unlike Firebase, which checks the device's
            // dependencies and can report any of the other statuses.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason;
        public DateTime FetchTime;
        public DateTime ThrottledEndTime;
    }

    public struct ConfigValue
    {
        public string StringValue;

        public long LongValue
        {
            get { return long.Parse(StringValue, CultureInfo.InvariantCulture); }
        }
    }

    public static class FirebaseRemoteConfig
    {
        public static string ServerFile = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE") ?? "remote_config.txt";
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        static readonly Dictionary<string, string> fetched = new Dictionary<string, string>();
        static readonly Dictionary<string, string> active = new Dictionary<string, string>();

        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        internal static void Reset()
        {
            defaults.Clear();
            fetched.Clear();
            active.Clear();
            Info = new ConfigInfo();
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (defaults)
            {
                foreach (KeyValuePair<string, object> kv in values)
                {
                    defaults[kv.Key] = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Rereads the file on every call and never throttles or serves a cached fetch, unlike
        /// Firebase, whose fetch honours a cache expiration.
        /// </summary>
        public static Task FetchAsync()
        {
            lock (defaults)
            {
                Info.FetchTime = DateTime.UtcNow;
                if (!File.Exists(ServerFile))
                {
                    Info.LastFetchStatus = LastFetchStatus.Failure;
                    Info.LastFetchFailureReason = FetchFailureReason.Error;
                    return Task.FromException(new IOException("Remote Config server file not found: " + ServerFile));
                }
                fetched.Clear();
                foreach (string line in File.ReadAllLines(ServerFile))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        fetched[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
                Info.LastFetchStatus = LastFetchStatus.Success;
                return Task.CompletedTask;
            }
        }

        public static bool ActivateFetched()
        {
            lock (defaults)
            {
                foreach (KeyValuePair<string, string> kv in fetched)
                {
                    active[kv.Key] = kv.Value;
                }
                return fetched.Count > 0;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (defaults)
            {
                if (!active.TryGetValue(key, out string value) && !defaults.TryGetValue(key, out value))
                {
                    // A key in neither the activated values nor the defaults reads as "0" here,
                    // unlike Firebase, whose static default string for such a key is empty.
                    value = "0";
                }
                return new ConfigValue { StringValue = value };
            }
        }
    }
}
