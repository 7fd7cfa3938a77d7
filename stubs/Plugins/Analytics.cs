// Stand-in for the analytics SDK (Flurry) behind its two wrappers, AStats.Flurry and CFlurry: each
// event is recorded in Logged, and nothing is sent.
using System.Collections.Generic;

public static class AStats
{
    static bool _debug;

    public static void SetDebug(bool debug) { _debug = debug; }

    public static class Flurry
    {
        public static readonly List<string> Logged = new List<string>();
        static string _sessionKey;

        public static void StartSession(string apiKey) { _sessionKey = apiKey; }
        public static void EndSession() { _sessionKey = null; }

        /// <summary>Records the event as its id followed by its "key||value" parameters.</summary>
        public static void LogEvent(string eventId, params string[] parameters)
        {
            Logged.Add(parameters == null || parameters.Length == 0 ? eventId : eventId + " " + string.Join(" ", parameters));
        }
    }
}

public static class CFlurry
{
    public static readonly List<string> Logged = new List<string>();
    static bool _debugLog;
    static string _appVersion;

    public static void SetDebugLogEnabled(bool enabled) { _debugLog = enabled; }
    public static void SetAppVersion(string version) { _appVersion = version; }

    public static void LogEvent(string eventId, params object[] parameters)
    {
        Logged.Add(parameters.Length == 0 ? eventId : eventId + " " + string.Join(" ", parameters));
    }
}
