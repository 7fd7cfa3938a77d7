/// <summary>
/// Value-type record for one featured app; unset strings default to null and ints to zero.
/// </summary>
public struct TapjoyFeaturedAppInfo
{
	public int amount;
	public int maxTimesToDisplayThisApp;
	
	public string cost;
	public string storeId;
	public string name;
	public string description;
	public string iconURL;
	public string redirectURL;
	public string fullScreenAdURL;
}
