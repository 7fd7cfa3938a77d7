using System.Collections.Generic;

namespace AssetBundles
{
	/// <summary>
	/// The bundle server's list of asset bundles: its version, and each bundle's name (its file on
	/// the server), version and size in bytes. A copy is kept with the downloaded bundles.
	/// </summary>
	public class AssetBundlesDatabase
	{
		public int Version;
		public List<BundleData> Bundles = new List<BundleData>();

		/// <summary>
		/// One bundle of the list.
		/// </summary>
		public class BundleData
		{
			public string Name;
			public int Version;
			public int Size;
		}
	}
}
