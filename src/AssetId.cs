using UnityEngine;

public class AssetId
{
	/// <summary>
	/// The asset for id. No asset bundles are loaded in this build, so the asset is the one the
	/// inspector assigned (null when none was).
	/// </summary>
	public static T Resolve<T>(T current, string id) where T : Object
	{
		return current;
	}
}
