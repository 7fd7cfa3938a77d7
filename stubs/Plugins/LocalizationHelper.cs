// Stand-in for the publisher's per-store settings plugin: the analytics key and the notification
// server settings. There is no analytics account and no notification server here, so the key and
// the address are empty; the SKU is this assembly's name.
public static class LocalizationHelper
{
    public static string getFlurryKey { get { return string.Empty; } }
    public static string getServerNotificationURL { get { return string.Empty; } }
    public static string getServerNotificationSKU { get { return typeof(LocalizationHelper).Assembly.GetName().Name; } }
}
