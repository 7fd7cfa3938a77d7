// Stand-in for the Android notifications plugin: it only keeps whether notifications are on. No
// notification server is contacted and nothing is posted.
public static class ANotificationManager
{
    public static bool Enabled { get; private set; }

    public static void Init(bool enabled, bool debug, string serverUrl, string sku) { Enabled = enabled; }

    public static void ToggleEnabled(bool enabled) { Enabled = enabled; }
}
