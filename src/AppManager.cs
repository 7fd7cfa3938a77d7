using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using LitJson;
using UnityEngine;

/// <summary>
/// The build's version, as the analytics report it.
/// </summary>
[System.Serializable]
public class BuildInfo
{
	public string AppVersion;
}

/// <summary>
/// The application shell. With bundles enabled it checks the bundle server's database, downloads
/// the bundles that are new into the device's storage, loads them, and tells its listeners of each
/// step. The server's address is a folder; a fetch reads a piece of a file a frame.
/// </summary>
public class AppManager : MonoBehaviour
{
	public enum UserConfirmation
	{
		OverwriteMasterDatabase,
		DoNotOverwriteMasterDatabase,
	}

	const string DatabaseFile = "database.json";
	const int PieceSize = 16 * 1024;

	public static bool _isStageBuild = false;

	public BuildInfo BuildInfo;

	static AppManager _instance;
	public static AppManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(AppManager)) as AppManager;
			}
			return _instance;
		}
	}

	public bool BundlesEnabled;
	public bool RestartNeeded;
	public string BundleServerUrl;

	public event Action CheckingVersion;
	public event Action<string> DownloadingDatabase;
	public event Action<AssetBundlesDatabase, List<AssetBundlesDatabase.BundleData>, int> DownloadStart;
	public event Action<int, int> DownloadProgress;
	public event Action<AssetBundlesDatabase> LoadStart;
	public event Action<int> LoadProgress;
	public event Action DownloadingStart;
	public event Action DownloadingFinish;
	public event Action LoadingStart;
	public event Action LoadingFinish;
	public event Action WaitingUserConfirmation;

	/// <summary>
	/// True when bundles from an earlier download are kept, so the game can go on with them.
	/// </summary>
	public bool CanCancelDownload { get; private set; }
	public bool IsWaitingUserConfirmation { get; private set; }

	UserConfirmation _confirmation;
	bool _cancelled;
	string _firstScene;

	static string KeptFolder
	{
		get { return Path.Combine(Application.persistentDataPath, "bundles"); }
	}

	IEnumerator Start()
	{
		_firstScene = Application.loadedLevelName;
		if (!BundlesEnabled)
		{
			yield break;
		}
		// The download screen listens from its own Start, so the check begins a frame later.
		yield return null;

		string keptFile = Path.Combine(KeptFolder, DatabaseFile);
		AssetBundlesDatabase kept = File.Exists(keptFile) ? JsonMapper.ToObject<AssetBundlesDatabase>(File.ReadAllText(keptFile)) : null;
		CanCancelDownload = kept != null;
		if (CheckingVersion != null) CheckingVersion();
		// The request to the server takes a frame.
		yield return null;
		AssetBundlesDatabase server = JsonMapper.ToObject<AssetBundlesDatabase>(File.ReadAllText(Path.Combine(BundleServerUrl, DatabaseFile)));

		if (kept != null && server.Version < kept.Version)
		{
			// The server's database is older than the one kept here: the user says which stays.
			IsWaitingUserConfirmation = true;
			if (WaitingUserConfirmation != null) WaitingUserConfirmation();
			while (IsWaitingUserConfirmation)
			{
				yield return null;
			}
		}
		AssetBundlesDatabase database = kept;
		if (kept == null || server.Version > kept.Version
			|| server.Version < kept.Version && _confirmation == UserConfirmation.OverwriteMasterDatabase)
		{
			yield return Download(server, kept);
			if (_cancelled)
			{
				// The newer database waits for the next start.
				RestartNeeded = true;
			}
			else
			{
				database = server;
			}
		}
		yield return Load(database);
	}

	/// <summary>
	/// Reads each bundle that is new from the server a piece a frame, as a download arrives, into
	/// the kept folder; a cancel stops it and keeps the bundles from before.
	/// </summary>
	IEnumerator Download(AssetBundlesDatabase server, AssetBundlesDatabase kept)
	{
		List<AssetBundlesDatabase.BundleData> bundles = new List<AssetBundlesDatabase.BundleData>();
		int totalSize = 0;
		foreach (AssetBundlesDatabase.BundleData bundle in server.Bundles)
		{
			if (kept == null || !File.Exists(Path.Combine(KeptFolder, bundle.Name))
				|| !kept.Bundles.Exists(b => b.Name == bundle.Name && b.Version == bundle.Version))
			{
				bundles.Add(bundle);
				totalSize += bundle.Size;
			}
		}
		if (DownloadingDatabase != null) DownloadingDatabase(server.Version.ToString());
		if (DownloadingStart != null) DownloadingStart();
		if (DownloadStart != null) DownloadStart(server, bundles, totalSize);
		if (DownloadProgress != null) DownloadProgress(0, 0);

		Directory.CreateDirectory(KeptFolder);
		byte[] piece = new byte[PieceSize];
		int downloaded = 0;
		for (int i = 0; i < bundles.Count && !_cancelled; i++)
		{
			string part = Path.Combine(KeptFolder, bundles[i].Name + ".part");
			using (FileStream from = File.OpenRead(Path.Combine(BundleServerUrl, bundles[i].Name)))
			using (FileStream to = File.Create(part))
			{
				int count;
				while (!_cancelled && (count = from.Read(piece, 0, piece.Length)) > 0)
				{
					to.Write(piece, 0, count);
					downloaded += count;
					if (DownloadProgress != null) DownloadProgress(i + 1, downloaded);
					yield return null;
				}
			}
			if (_cancelled)
			{
				File.Delete(part);
			}
			else
			{
				File.Move(part, Path.Combine(KeptFolder, bundles[i].Name), true);
			}
		}
		if (!_cancelled)
		{
			File.WriteAllText(Path.Combine(KeptFolder, DatabaseFile), JsonMapper.ToJson(server));
			if (DownloadingFinish != null) DownloadingFinish();
		}
	}

	/// <summary>
	/// Reads each kept bundle of the database, one a frame.
	/// </summary>
	IEnumerator Load(AssetBundlesDatabase database)
	{
		if (LoadingStart != null) LoadingStart();
		if (LoadStart != null) LoadStart(database);
		if (LoadProgress != null) LoadProgress(0);
		for (int i = 0; i < database.Bundles.Count; i++)
		{
			File.ReadAllBytes(Path.Combine(KeptFolder, database.Bundles[i].Name));
			yield return null;
			if (LoadProgress != null) LoadProgress(i + 1);
		}
		if (LoadingFinish != null) LoadingFinish();
	}

	public void Confirm(UserConfirmation confirmation)
	{
		_confirmation = confirmation;
		IsWaitingUserConfirmation = false;
	}

	/// <summary>
	/// Stops the download; the game goes on with the bundles kept from before.
	/// </summary>
	public void CancelDownload()
	{
		_cancelled = true;
	}

	/// <summary>
	/// Once a newer database waits, the application starts again from its first scene, which
	/// downloads it: every object goes, kept ones too.
	/// </summary>
	public void RestartIfNeeded()
	{
		if (RestartNeeded)
		{
			foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
			{
				if (go.transform.parent == null)
				{
					Destroy(go);
				}
			}
			Application.LoadLevel(_firstScene);
		}
	}
}
