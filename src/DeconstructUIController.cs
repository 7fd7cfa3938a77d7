/*
 * Drives a panel that breaks down one piece of equipment from the LootBag for a coin cost. Start
 * hooks Refresh to the end of the panel's bring-in transition and icon removal to the end of its
 * dismiss transition. Refresh picks the first key in the equipment list. It turns the button on
 * only when that item's count is positive and the player's soft currency covers _cost, and it
 * shows a single child named "icon" under _fakeImageAnchor plus the cost text; otherwise it clears
 * both. Deconstruct spends the item and the coins, refreshes, and opens a popup whose button calls
 * BackToSmith by name.
 */
using UnityEngine;

public class DeconstructUIController : MonoBehaviour {

    public SpriteText _costText;
    public GameObject _fakeWeaponIcon;
    public Transform _fakeImageAnchor;
    public UIButton _deconstructButton;

    /// <summary>
    /// Key of the item the button acts on; only Refresh sets it, so Deconstruct relies on Refresh
    /// having run after the panel came in.
    /// </summary>
    protected string _currentItemId;
    public int _cost;
    public HomeUIController _homeUIController;

    void Start()
    {
        UIPanelBase panel = gameObject.GetComponent<UIPanelBase>();
        EZTransition bringEZtrans = panel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
        // Because the delegate is attached in Start, Refresh runs every time the panel finishes
        // its bring-in transition, not just once on creation.
        bringEZtrans.AddTransitionEndDelegate(new EZTransition.OnTransitionEndDelegate(RunAfterBringIn));
        EZTransition dismissEZTrans = panel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);
        dismissEZTrans.AddTransitionEndDelegate(new EZTransition.OnTransitionEndDelegate(RunAfterDismiss));
    }

	void Update () {
	}

    protected void RunAfterBringIn(EZTransition trans)
    {
        this.Refresh();
    }

    protected void RunAfterDismiss(EZTransition trans)
    {
        // The icon is found by the name "icon" given in Refresh. Unparenting it before Destroy
        // takes it off the anchor at once, since Destroy only completes at the end of the frame,
        // so a FindChild later in the same frame won't see it.
        Transform itemIcon = _fakeImageAnchor.FindChild("icon");
        if (null != itemIcon)
        {
            itemIcon.parent = null;
            Destroy(itemIcon.gameObject);
        }
    }

    public void Deconstruct()
    {
        // There is no balance or count check here. It relies on Refresh having disabled the button
        // when nothing can be broken down or the coins do not cover the cost.
        LootBag.DeconstructEquipment(_currentItemId);
        LootBag.AddMoney(-_cost);

        // Refreshing after the spend re-checks the balance. With 100 coins and _cost 60, one
        // breakdown leaves 40, and the button turns off.
        this.Refresh();

        string content = "You Get 1 Element!";
        // BackToSmith is passed as a method name with this as its target, so renaming that method
        // breaks the popup's button.
        PopupManager.Instance.ShowGeneralPopup(content, "Back", this, "BackToSmith");
    }

    public void BackToSmith()
    {
        // If no home controller is assigned, the popup stays open and nothing happens.
        if (_homeUIController)
        {
            PopupManager.Instance.Close();
            _homeUIController.GoToBlackSmith();
        }
    }



    //▶ helper function
    public void Refresh()
    {
        if (LootBag._equipmentList.Count > 0)
        {
            // Only the first key the dictionary enumerates is used; the break stops after it.
            foreach (string itemId in LootBag._equipmentList.Keys)
            {
                _currentItemId = itemId;
                break;
            }

            if (LootBag._equipmentList[_currentItemId] > 0)
            {
                // The test is inclusive: with _cost 50 and exactly 50 coins the button is enabled.
                _deconstructButton.controlIsEnabled = GameManager.Instance.PlayerProfile.CurrentSoftCurrency >= _cost;

                if (null != _fakeWeaponIcon)
                {
                    Transform itemIcon = _fakeImageAnchor.FindChild("icon");
                    // The icon is created only if none exists, so repeated refreshes never stack
                    // copies under the anchor.
                    if (null == itemIcon)
                    {
                        GameObject obj = Object.Instantiate(_fakeWeaponIcon) as GameObject;
                        obj.name = "icon";
                        obj.transform.parent = _fakeImageAnchor;
                        obj.transform.localPosition = new Vector3(0, 0, -3);
                    }
                }

                _costText.Text = _cost.ToString();
            }
            else
            {
                // A zero or negative count gets the same cleanup as an empty list: no icon, no
                // cost text, button off.
                Transform itemIcon = _fakeImageAnchor.FindChild("icon");
                if (null != itemIcon)
                {
                    itemIcon.parent = null;
                    Destroy(itemIcon.gameObject);
                }

                _costText.Text = string.Empty;
                _deconstructButton.controlIsEnabled = false;
            }
        }
        else
        {
            Transform itemIcon = _fakeImageAnchor.FindChild("icon");
            if (null != itemIcon)
            {
                itemIcon.parent = null;
                Destroy(itemIcon.gameObject);
            }

            _costText.Text = string.Empty;
            _deconstructButton.controlIsEnabled = false;
        }
    }

}
