/*
 * Drives a loading screen from the events of AppManager.Instance. Start subscribes handlers that
 * set the title, size text, cancel button and progress bar, and that forward the four phase events
 * to FlurryManager; OnDestroy removes the same handlers. Download progress counts bytes against
 * the total from DownloadStart, while load progress counts bundles against the count from
 * LoadStart, each kept in a field. When AppManager waits for a choice, a two-button popup appears
 * and its buttons answer by calling back into this component by method name.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using HG;
using AssetBundles;
using EW;
using Parse;

public class DownloadController : MonoBehaviour
{
	public UIProgressBar _progress;
	public SpriteText _text;
	public SpriteText _title;
	public UIButton _cancelButton;
	
    /// <summary>
    /// Byte total from DownloadStart; it stays 0 until then, and DownloadProgress ignores updates
    /// while it is 0.
    /// </summary>
    int	_totalDownloadSize;
	/// <summary>
	/// Bundle count from LoadStart, used as the divisor in LoadProgress.
	/// </summary>
	int	_totalBundlesToLoad;
	
	/// <summary>
	/// These three are keys passed to LanguageTextManager.GetString, not the shown text itself.
	/// </summary>
	public string           checkingVersionText;
	public string			downloadingText;
	public string			loadingText;
	
    public void Awake()
    {
        // A culling mask of 0 makes the UI camera draw nothing until Start sets its mask.
        UIManager.mainCamera.cullingMask = 0;

        _cancelButton.Hide(true);
    }

    public void SendEvent_DownloadingStart() { FlurryManager.Instance.SendEvent_DownloadingStart(); }
    public void SendEvent_DownloadingFinish() { FlurryManager.Instance.SendEvent_DownloadingFinish(); }
    public void SendEvent_LoadingStart() { FlurryManager.Instance.SendEvent_LoadingStart(); }
    public void SendEvent_LoadingFinish() { FlurryManager.Instance.SendEvent_LoadingFinish(); }

    public void Start()
    {
        AppManager.Instance.DownloadingStart += SendEvent_DownloadingStart;
        AppManager.Instance.DownloadingFinish += SendEvent_DownloadingFinish;
        AppManager.Instance.LoadingStart += SendEvent_LoadingStart;
        AppManager.Instance.LoadingFinish += SendEvent_LoadingFinish;

        AppManager.Instance.CheckingVersion += CheckingVersion;
        AppManager.Instance.DownloadingDatabase += DownloadingDatabase;
        AppManager.Instance.DownloadStart += DownloadStart;
        AppManager.Instance.DownloadProgress += DownloadProgress;
        AppManager.Instance.LoadStart += LoadStart;
        AppManager.Instance.LoadProgress += LoadProgress;
        AppManager.Instance.WaitingUserConfirmation += AskOverwrite;

        // Enables only the camera's own layer, once every handler is attached.
        UIManager.mainCamera.cullingMask = (1 << UIManager.mainCamera.gameObject.layer);
    }

    public void OnDestroy()
    {
        // AppManager may already be gone at teardown; when it remains, removing each handler keeps
        // it from calling into this destroyed component.
        if (AppManager.Instance != null)
        {
            AppManager.Instance.DownloadingStart -= SendEvent_DownloadingStart;
            AppManager.Instance.DownloadingFinish -= SendEvent_DownloadingFinish;
            AppManager.Instance.LoadingStart -= SendEvent_LoadingStart;
            AppManager.Instance.LoadingFinish -= SendEvent_LoadingFinish;

            AppManager.Instance.CheckingVersion -= CheckingVersion;
            AppManager.Instance.DownloadingDatabase -= DownloadingDatabase;
            AppManager.Instance.DownloadStart -= DownloadStart;
            AppManager.Instance.DownloadProgress -= DownloadProgress;
            AppManager.Instance.LoadStart -= LoadStart;
            AppManager.Instance.LoadProgress -= LoadProgress;
            AppManager.Instance.WaitingUserConfirmation -= AskOverwrite;
        }
    }

    private void ShowPopup(string title, string message, string buttonOneLabel, string buttonOneAction, string buttonTwoLabel, string buttonTwoAction)
    {
        // The action strings are method names invoked on this component, so they must match
        // methods such as OnOK and OnCancel; the remaining popup arguments are passed empty or
        // null.
        ButtonConfig buttonOne = new ButtonConfig();
        buttonOne._text = buttonOneLabel;
        buttonOne.script = this;
        buttonOne._method = buttonOneAction;
        ButtonConfig buttonTwo = new ButtonConfig();
        buttonTwo._text = buttonTwoLabel;
        buttonTwo.script = this;
        buttonTwo._method = buttonTwoAction;
        PopupManager.Instance.ShowPopup(title, message, string.Empty, string.Empty, null, buttonOne, null, buttonTwo, null);
    }

    private void ClosePopup()
    {
        PopupManager.Instance.Close();
    }

    /// <summary>
    /// The server's database is older than the kept one: OK takes the server's, Cancel keeps this one.
    /// </summary>
    private void AskOverwrite()
    {
        ShowPopup(string.Empty, LanguageTextManager.GetString("IDS_OLDER_CONTENT"), LanguageTextManager.GetString("IDS_BUTTON_OK"), "OnOK", LanguageTextManager.GetString("IDS_BUTTON_CANCEL"), "OnCancel");
    }

    private void OnOK()
    {
        ClosePopup();

        // Confirms only while AppManager still awaits an answer, so a late click sends nothing.
        if (AppManager.Instance.IsWaitingUserConfirmation)
            AppManager.Instance.Confirm(AppManager.UserConfirmation.OverwriteMasterDatabase);
    }

    private void OnCancel()
    {
        ClosePopup();

        if (AppManager.Instance.IsWaitingUserConfirmation)
            AppManager.Instance.Confirm(AppManager.UserConfirmation.DoNotOverwriteMasterDatabase);
    }

    private void OnDownloadCancelConfirm()
    {
        ClosePopup();

        AppManager.Instance.CancelDownload();
    }

    private void OnDownloadCancelReject()
    {
        ClosePopup();
    }
	
	private void CheckingVersion ()
	{
		_title.Text = LanguageTextManager.GetString (checkingVersionText);
		_text.Text = string.Empty;
		
		// The cancel button appears only when AppManager allows cancelling; otherwise it stays
		// hidden as Awake left it.
		if(AppManager.Instance.CanCancelDownload)
			_cancelButton.Hide(false);
	}
	
	private void DownloadingDatabase (string databaseId)
	{
		_title.Text = LanguageTextManager.GetString (downloadingText);
		if (AppManager.Instance.CanCancelDownload)
		{
			_cancelButton.Hide (false);
		}
	}

	private void DownloadStart(AssetBundlesDatabase database, List<AssetBundlesDatabase.BundleData> bundlesToDownload, int totalDownloadSize)
	{
		// Shows the total size, e.g. 3,145,728 bytes as 3.0 MB.
		_text.Text = FormatBytes(totalDownloadSize);
		_totalDownloadSize = totalDownloadSize;
	}

	private void DownloadProgress(int bundleCounter, int totalDownloadedBytes)
	{
		// Guards the division; with a total of 0 the bar keeps its last value, and 5,000,000 of
		// 10,000,000 bytes gives 0.5.
		if (_totalDownloadSize > 0)
		{
			_progress.Value = (float)totalDownloadedBytes / (float)_totalDownloadSize;
		}
	}
	
	private void LoadStart(AssetBundlesDatabase database)
	{
		_title.Text = LanguageTextManager.GetString (loadingText);
		_text.Text = string.Empty;
		_totalBundlesToLoad = database.Bundles.Count;
		
		// The cancel button is hidden for the load phase whatever CanCancelDownload says.
		_cancelButton.Hide(true);
	}

	private void LoadProgress(int bundleCounter)
	{
		if (_totalBundlesToLoad > 0)
		{
			// Bundles loaded over bundles in the database, e.g. 3 of 12 gives 0.25; an empty
			// database leaves the bar unchanged.
			_progress.Value = (float)bundleCounter / (float)_totalBundlesToLoad;
		}
	}

    private string FormatBytes(int b)
    {
        // Negative sizes produce an empty string.
        if (b < 0)
        {
            return string.Empty;
        }
        else
        {
            // Each unit switches at half of the next one, so 600 bytes prints as 0.6 KB rather
            // than 600 B.
            if (b < 1024 / 2)
            {
                return string.Format("{0} B", b);
            }
            else if (b < (1024 * 1024) / 2)
            {
                return string.Format("{0:0.0} KB", (b / 1024.0));
            }
            else
            {
                // Integer division truncates to whole kilobytes before the MB and GB cases;
                // 1,048,576 bytes becomes 1024 here and prints as 1.0 MB.
                b /= 1024;
                if (b < (1024 * 1024) / 2)
                {
                    return string.Format("{0:0.0} MB", (b / 1024.0));
                }
                else
                {
                    // Reached from 536,870,912 bytes up, which becomes 512 here and prints as 0.50
                    // GB.
                    b /= 1024;
                    return string.Format("{0:0.00} GB", (b / 1024.0));
                }
            }
        }
    }

}
