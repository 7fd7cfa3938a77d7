/*
 * Shows a horizontal strip of the items in the player's temporary inventory, one panel per item,
 * and hides the strip by flipping the object's world z. Start records the shown position, wires a
 * transparent full-screen button to CloseBag and begins hidden. Show moves back to that position
 * and rebuilds the list from scratch on each call, sorted by score. Each panel stacks a rarity
 * background, the item picture, a mask for weapons, and either an up/down comparison arrow or an
 * amount label. Show and CloseBag both check CombatController's mission-finished flag, so a tap
 * cannot dismiss the strip once the mission has finished.
 */
using UnityEngine;

public class CombatBag : MonoBehaviour
{
    public GameObject _box;
    public GameObject _resurgePanel;
    public GameObject _bgColor1;
    public GameObject _bgColor2;
    public GameObject _bgColor3;
    public GameObject _arrowUp;
    public GameObject _arrowDown;
    public GameObject _textNumber;
    public UIScrollList _scollList;
    public SpriteText _context;
    public UIButton _fullScreenButton;
    /// <summary>
    /// Width of one list panel. Show measures it from a throwaway panel instance and adds it once
    /// per shown item to decide centering.
    /// </summary>
    float _panelW;

    // ------------------------------------------------------------
    Vector3 _oldPos;

    // ------------------------------------------------------------
    public CombatBag()
    {        
    }

    // ------------------------------------------------------------
    void Start()
    {
        // The position placed in the scene becomes the shown position. MoveOut and MoveIn both
        // derive from it, so it must be captured before the first MoveOut below.
        _oldPos = transform.position;
        // Stretches the list's visible width to the screen width, then lets the list recompute its
        // camera and sizes from the new area.
        _scollList.viewableArea.x = Screen.width;
        _scollList.SetupCameraAndSizes();
        _fullScreenButton.scriptWithMethodToInvoke = this;
        // The button calls its handler by method name, so this string must match CloseBag exactly.
        _fullScreenButton.methodToInvoke = "CloseBag";
        // Fully transparent: the button covers the screen only to catch a tap anywhere.
        _fullScreenButton.Color = new Color(0, 0, 0, 0);
        _context.Text = LanguageTextManager.GetString("IDS_TUTORIAL_YOU_HAVE_GOT");
        MoveOut();
    }

    // ------------------------------------------------------------
    public void CloseBag()
    {
        // Once the mission has finished, taps are ignored and the strip stays up.
        if (CombatController.Instance.MissionFinishInvoded == false)
        {            
            MoveOut();
        }
    }

    // ------------------------------------------------------------
    public GameObject GetBgColorPrefab(int rareColor)
    {
        // Yellow maps to _bgColor1 and Blue to _bgColor2. Any other value, including colours not
        // listed here, falls through to _bgColor3.
        if (rareColor == (int)ItemData.ItemColer.Yellow)
        {
            return _bgColor1;
        }
        else if (rareColor == (int)ItemData.ItemColer.Blue)
        {
            return _bgColor2;
        }
        return _bgColor3;
    }

    // ------------------------------------------------------------
    public void Show()
    {
        // Hiding the full-screen button after the mission has finished removes the tap-to-close
        // path. CloseBag checks the same flag as a second guard.
        if (CombatController.Instance.MissionFinishInvoded == true)
        {            
            _fullScreenButton.gameObject.SetActiveRecursively(false);
        }
        else
        {                        
            _fullScreenButton.gameObject.SetActiveRecursively(true);
        }
            
            MoveIn();
        
        // Old panels are cleared so that repeated calls rebuild the list rather than append to it.
        _scollList.ClearList(true);
        float allW = 0;

        // A temporary panel and box are created only to read the panel width and the box sprite
        // size, and both are destroyed right after. Every item picture is then sized to the box,
        // e.g. a 64x64 box gives 64x64 pictures.
        GameObject temp = Instantiate(_resurgePanel) as GameObject;
        _panelW = temp.GetComponent<UIListItem>().width;

        GameObject box = Instantiate(_box) as GameObject;

        box.transform.parent = temp.transform.FindChild("Icon");
        box.transform.localPosition = Vector3.zero;
        box.transform.localRotation = Quaternion.identity;

        PackedSprite boxPic = box.GetComponent<PackedSprite>();
        float pw = boxPic.width;
        float ph = boxPic.height;
        Destroy(temp);
        Destroy(box);
        // Panels are added in the order SortByScore leaves the inventory.
        GameManager.Instance.PlayerProfile.TempInventory.SortByScore();

        if (GameManager.Instance != null)
        {
            foreach (ItemInventory item in GameManager.Instance.PlayerProfile.TempInventory.Inventory)
            {
                GameObject prefab = item.ItemData.PicPrefab;
                // Items without a picture are logged and skipped. They add no width, so centering
                // counts only the panels actually shown.
                if (prefab != null)
                {                       
                    GameObject newbg = Instantiate(_resurgePanel) as GameObject;
                    allW += _panelW;
                    Transform iconParent = newbg.transform.FindChild("Icon");

                    GameObject obj = Instantiate(prefab) as GameObject;
                    obj.transform.parent = iconParent;
                    // Layers inside Icon are set by local z: background 0, picture -1, weapon mask
                    // -2, and arrow or amount label -3.
                    obj.transform.localPosition = new Vector3(0, 0, -1);
                    obj.transform.localRotation = Quaternion.identity;

                    PackedSprite pic = obj.GetComponent<PackedSprite>();
                    pic.SetSize(pw, ph);

                    ItemData.ItemType type = ItemData.GetItemType(item.ItemData);

                    // Armor and weapons get a background from their own rare colour. Anything else
                    // goes through the White mapping.
                    if (type == ItemData.ItemType.Armor)
                    {
                        ArmorData armor = (ArmorData)item.ItemData;
                        GameObject newc = Instantiate(GetBgColorPrefab(armor._rareColor)) as GameObject;
                        newc.transform.parent = iconParent;
                        newc.transform.localPosition = new Vector3(0, 0, 0);
                        newc.transform.localRotation = Quaternion.identity;
                    }
                    else if (type == ItemData.ItemType.Weapon)
                    {
                        WeaponData weapon = (WeaponData)item.ItemData;
                        GameObject newc = Instantiate(GetBgColorPrefab(weapon._rareColor)) as GameObject;
                        newc.transform.parent = iconParent;
                        newc.transform.localPosition = new Vector3(0, 0, 0);
                        newc.transform.localRotation = Quaternion.identity;

                        // Only weapons get a mask overlay. It is tinted with the item's mask
                        // colour and sized like the picture.
                        GameObject mask = Instantiate(item.ItemData.MaskPrefab) as GameObject;
                        mask.transform.parent = iconParent;
                        mask.transform.localPosition = new Vector3(0, 0, -2);
                        mask.GetComponent<PackedSprite>().Color = item.ItemData._maskColor;
                        mask.GetComponent<PackedSprite>().SetSize(pw,ph);
                    }
                    else
                    {
                        GameObject newc = Instantiate(GetBgColorPrefab((int)ItemData.ItemColer.White)) as GameObject;
                        newc.transform.parent = iconParent;
                        newc.transform.localPosition = new Vector3(0, 0, 0);
                        newc.transform.localRotation = Quaternion.identity;
                    }

                    // Gear is compared with the item the player has equipped for the same class. A
                    // strictly higher score shows the up arrow, and an equal or lower score shows
                    // the down arrow, e.g. 120 against 120 shows down.
                    if (type == ItemData.ItemType.Weapon || type == ItemData.ItemType.Armor)
                    {
                        ItemInfo info = GameManager.Instance.PlayerProfile.GetEquippedItemInfo(item.ItemData._class);
                        ItemInventory ii = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(info);
                        int s0 = ii.GetScore();
                        int s1 = item.GetScore();
                        GameObject arrowF = null;
                        if(s1 > s0)
                        {
                            arrowF = _arrowUp;
                        }
                        else
                        {
                            arrowF = _arrowDown;
                        }
                        GameObject newc = Instantiate(arrowF) as GameObject;
                        newc.transform.parent = iconParent;
                        newc.transform.localPosition = new Vector3(35, -35, -3);
                        newc.transform.localRotation =  Quaternion.identity;                        
                    }
                    else
                    {
                        // Items that are not gear show their stack count instead, e.g. Amount 3
                        // renders as "x3".
                        GameObject numObj = Instantiate(_textNumber) as GameObject;
                        numObj.transform.parent = iconParent;
                        numObj.transform.localPosition = new Vector3(35, -35, -3);
                        numObj.transform.localRotation =  Quaternion.identity;                        
                        SpriteText num = numObj.GetComponent<SpriteText>();
                        num.Text = "x" + item.Amount.ToString();
                    }

                    _scollList.AddItem(newbg);

                }
                else
                {
                    Debug.LogError("PicPrefab is null:" + item.ItemData._nameId);
                }
            }
        }

        // This is the screen width in UI units when the height is taken as 640, e.g. a 960x640
        // screen gives 960 and a 1136x640 screen gives 1136.
        float atw = Screen.width * 1f / Screen.height * 640;
        // A strip narrower than the screen is shifted right by half the spare width, e.g. three
        // 200-wide panels on a 960 screen give x = (960 - 600) / 2 = 180. A wider strip starts at
        // 0 and scrolls.
        if(allW < atw)
        {
            Vector3 pos = _scollList.transform.localPosition;
            pos.x = (atw - allW)/2;
            _scollList.transform.localPosition = pos;
        }
        else
        {
            Vector3 pos = _scollList.transform.localPosition;
            pos.x = 0;
            _scollList.transform.localPosition = pos;            
        }
    }

    // ------------------------------------------------------------
    public bool IsShowing()
    {
        // Showing is read from the sign of world z. MoveOut negates the original z, so this
        // reports true after MoveIn only when the original z was positive.
        if(transform.position.z > 0)
        {
            return true;
        }
        return false;
    }

    // ------------------------------------------------------------
    public void MoveOut()
    {       
        // Hiding also resets x and y to 0. MoveIn restores all three coordinates from _oldPos.
        transform.position = new Vector3(0, 0, -_oldPos.z);
    }

    // ------------------------------------------------------------
    public void MoveIn()
    {       
        transform.position = _oldPos;
    }
}
