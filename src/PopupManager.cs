using System.Collections;
using UnityEngine;

/// <summary>
/// The popup: a title, a text, two more lines and up to five buttons (slots left to right). A
/// tapped button calls its ButtonConfig's method by name on its script.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public GameObject _popup;
	public SpriteText _title;
	public SpriteText _text;
	public SpriteText _subTitle;
	public SpriteText _note;
	public UIButton[] _buttons = new UIButton[5];
	public SpriteText _countPop;
	public float _countPopTime = 1f;

	static PopupManager _instance;
	public static PopupManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PopupManager)) as PopupManager;
			}
			return _instance;
		}
	}

	public void ShowPopup(string title, string text, string subTitle, string note,
		ButtonConfig button1, ButtonConfig button2, ButtonConfig button3, ButtonConfig button4, ButtonConfig button5)
	{
		_title.Text = title;
		_text.Text = text;
		_subTitle.Text = subTitle;
		_note.Text = note;
		ButtonConfig[] configs = { button1, button2, button3, button4, button5 };
		for (int i = 0; i < _buttons.Length; i++)
		{
			_buttons[i].gameObject.SetActive(configs[i] != null);
			if (configs[i] != null)
			{
				_buttons[i].Text = configs[i]._text;
				_buttons[i].scriptWithMethodToInvoke = configs[i].script;
				_buttons[i].methodToInvoke = configs[i]._method;
			}
		}
		_popup.SetActive(true);
	}

	/// <summary>
	/// A text with one button in the middle.
	/// </summary>
	public void ShowGeneralPopup(string text, string buttonText, MonoBehaviour script, string method)
	{
		ButtonConfig button = new ButtonConfig();
		button._text = buttonText;
		button.script = script;
		button._method = method;
		ShowPopup(string.Empty, text, string.Empty, string.Empty, null, null, button, null, null);
	}

	public void Close()
	{
		_popup.SetActive(false);
	}

	public void ShowHcNotEnough()
	{
		ShowGeneralPopup(LanguageTextManager.GetString("IDS_HC_NOT_ENOUGH"), LanguageTextManager.GetString("IDS_BUTTON_OK"), this, "Close");
	}

	public void ShowScNotEnough()
	{
		ShowGeneralPopup(LanguageTextManager.GetString("IDS_SC_NOT_ENOUGH"), LanguageTextManager.GetString("IDS_BUTTON_OK"), this, "Close");
	}

	/// <summary>
	/// "+N" over the buy button for a moment.
	/// </summary>
	public void ShowShopBuyItemCountPopup(int count, Vector3 position)
	{
		ShowCountPop("+" + count, position);
	}

	/// <summary>
	/// The change of hard ("#") and soft ("@") currency over a button for a moment.
	/// </summary>
	public void ShowHcScPopup(int hc, int sc, Vector3 position)
	{
		string text = string.Empty;
		if (hc != 0)
		{
			text = "# " + hc;
		}
		if (sc != 0)
		{
			text = (text + " @ " + sc).Trim();
		}
		ShowCountPop(text, position);
	}

	void ShowCountPop(string text, Vector3 position)
	{
		_countPop.transform.position = position;
		StopCoroutine("HideCountPop");
		_countPop.Text = text;
		StartCoroutine("HideCountPop");
	}

	IEnumerator HideCountPop()
	{
		yield return new WaitForSeconds(_countPopTime);
		_countPop.Text = string.Empty;
	}
}
