/*
 * Drives the combat HUD buttons: it builds them from a prefab, turns touch and gamepad input into
 * press and release events, and manages cooldown masks, arrows, particles and potion counts. Awake
 * must run first; it sets the static instance and fills the button fields from the prefab's
 * children. Start then registers the button callbacks and starts a coroutine that polls the four
 * combat buttons. Every press or release goes through ButtonAction, which applies the tutorial
 * gate and then fans out to the ButtonPressAction listeners. SetButtonActive shows or hides a
 * button, while SetButtonState only enables or disables its control; SKILL2 can be held locked by
 * ForceLockButton.
 */
using UnityEngine;
using System.Collections;

public class ButtonInput : MonoBehaviour {
	/// <summary>
	/// Values double as the identity passed to listeners; BAG has no button field, so calls for it
	/// change nothing.
	/// </summary>
	public enum BUTTONID
	{
		ATTACK = 0,
		SKILL1 = 1,
		SKILL2 = 2,
		SKILL3 = 3,
        POWER = 4,
        POWER2 = 5,
		BAG  = 6,
        PAUSE = 7,
        SKILL_DASH = 8,
		MAX,
	}
	/// <summary>
	/// Inspector values for the first six buttons are replaced in Awake by the prefab's children;
	/// _button7 is not looked up there, so it keeps its inspector value.
	/// </summary>
	public UIButton _button0 ;
	public UIButton _button1 ;
	public UIButton _button2 ;
	public UIButton _button3 ;
    public UIButton _button4;
    public UIButton _button5;
    public UIButton _button7;

    public PackedSprite _hcIcon1;     //生命
    public PackedSprite _hcIcon2;     //怒气

    public SpriteText _hpCount;
    public SpriteText _rageCount;

	public SpriteText  _chargeCDTime ;
	public PackedSprite _chargeCDMask ;
	
	public SpriteText  _defenseCDTime ;
	public PackedSprite _defenseCDMask ;
	
	public GameObject _particle = null;
	
	/// <summary>
	/// Prefab for the hint arrow; _blockArrowObj holds the instance that was created last.
	/// </summary>
	public GameObject _blockArrow = null ;
	GameObject _blockArrowObj ;

    /// <summary>
    /// Gamepad bindings for the HUD actions; GamepadHelper turns each one into a joystick key code.
    /// </summary>
    GamepadHelper.GamePadButton gamepadbtnAttact = GamepadHelper.GamePadButton.Button3;
    GamepadHelper.GamePadButton gamepadbtnSkill1 = GamepadHelper.GamePadButton.Button4;
    GamepadHelper.GamePadButton gamepadbtnSkill2 = GamepadHelper.GamePadButton.Button2;
    GamepadHelper.GamePadButton gamepadbtnSkill3 = GamepadHelper.GamePadButton.Button1;
    GamepadHelper.GamePadButton gamepadbtn_hp = GamepadHelper.GamePadButton.Button5;
    GamepadHelper.GamePadButton gamepadbtn_rp = GamepadHelper.GamePadButton.Button6;
	
    /// <summary>
    /// Last control state seen by CheckButtonState for buttons 0 to 3, so it reports only changes.
    /// </summary>
    bool _latsActive0 = false;
    bool _latsActive1 = false;
    bool _latsActive2 = false;
    bool _latsActive3 = false;
	/// <summary>
	/// True while LockButtonSecond runs, so SetButtonState ignores SKILL2 until the countdown ends.
	/// </summary>
	bool _forceLock2 = false ;
    public GameObject _hubPrefab = null;
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the first Awake and after the
    /// object is destroyed.
    /// </summary>
    public static ButtonInput _instance = null;
    public static ButtonInput Instance
    {
        get { return _instance; }
    }
    
    /// <summary>
    /// Shows or hides each button and its children as set in hudState, whatever state they were in
    /// before.
    /// </summary>
    public void SetHudState(HudState hudState)
    {
        _button0.gameObject.SetActiveRecursively(hudState._attack);
        _button1.gameObject.SetActiveRecursively(hudState._skill_1);
        _button2.gameObject.SetActiveRecursively(hudState._skill_2);
        _button3.gameObject.SetActiveRecursively(hudState._skill_3);
        _button4.gameObject.SetActiveRecursively(hudState._hp);
        _button5.gameObject.SetActiveRecursively(hudState._mana);
        _button7.gameObject.SetActiveRecursively(hudState._pause);
    }

    #region UIButton Notify
    public delegate void ButtonPress(bool isPress, BUTTONID buttonId);
    public ButtonPress ButtonPressAction;
    #endregion
	#region Life Cycle
    void OnDestroy()
    {
        // Drops every listener and the static reference, so callers that still hold them cannot
        // reach a destroyed object.
        ButtonPressAction = null;
        _instance = null;
    }
    #endregion
	[ContextMenu("ShowBlockArrow")]
	public void ShowBlockArrow()
	{
		ShowArrow(BUTTONID.SKILL2);
	}
	
	public void DestroyBlockArrow()
	{
		DestroyArrow();
	}
	
	public void DestroyArrow()
	{
		if(_blockArrowObj!=null)		
		{
			Destroy(_blockArrowObj);
		}
	}
	
	
	/// <summary>
	/// Only the three skill ids get an arrow; it is placed 125 world units above the button. Any
	/// other id does nothing.
	/// </summary>
	public void ShowArrow(BUTTONID id)
	{
		UIButton button = null ;
		if( id ==  BUTTONID.SKILL1 )
		{
			button = _button1;
		}
		else if( id == BUTTONID.SKILL2 )
		{
			button = _button2;
		}
		else if( id == BUTTONID.SKILL3 )
		{
			button = _button3;
		}
		if( button != null) 
		{
			_blockArrowObj = Instantiate(_blockArrow) as GameObject ;
			_blockArrowObj.transform.position = button.gameObject.transform.position + new Vector3(0, 125, 0) ;
		}
	}
	
	int _pid;
	/// <summary>
	/// Ids other than the four listed leave vec at the origin. The z offset of -1 pulls the effect
	/// toward the camera. The handle goes into _pid so StopPartilce can stop it; a second call
	/// overwrites the handle.
	/// </summary>
	public void PlayParticle(BUTTONID buttonId)
	{
		UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;
		if( buttonId ==  BUTTONID.SKILL1 )
		{
			vec = _button1.transform.position;
		}
		else if( buttonId == BUTTONID.SKILL2 )
		{
			vec = _button2.transform.position;
		}
		else if( buttonId == BUTTONID.SKILL3 )
		{
			vec = _button3.transform.position;
		}
		else if( buttonId == BUTTONID.ATTACK )
		{
			vec = _button0.transform.position;
		}
		vec += new UnityEngine.Vector3(0, 0, -1.0f);
		ParticleManager.Instance.InitPlayer(_particle, -1f, ref vec, out _pid);
		ParticleManager.Instance.PlayDirectly(_pid);
	}
	
	public void StopPartilce()
	{
		ParticleManager.Instance.StopParticle(_pid, 0.0f);
	}
	 
	/// <summary>
	/// Runs only for SKILL2; other ids finish at once. It shows the mask and disables the button,
	/// then counts down one frame at a time. Example: with time 2.5 the label reads 3, and at 0.4
	/// it reads 1. The loop stops once the time left is no more than one frame's delta.
	/// </summary>
	IEnumerator LockButtonSecond( BUTTONID bid , float time) 
	{
        if (bid == BUTTONID.SKILL2)
        {
            CombatController.Instance._buttonInput._defenseCDMask.renderer.enabled = true;

            // Called before _forceLock2 is set, because SetButtonState ignores SKILL2 while the
            // lock is on.
            SetButtonState(bid, false);
            _forceLock2 = true;
            while (time > Time.deltaTime)
            {
                time -= Time.deltaTime;
                CombatController.Instance._buttonInput._defenseCDTime.Text = ((int)time + 1).ToString();

                yield return null;
            }
            time = 0;
            // The lock is cleared first so the SetButtonState call below is allowed to enable
            // SKILL2 again.
            _forceLock2 = false;
            SetButtonState(bid, true);
            if (CombatController.Instance._buttonInput._defenseCDTime.Text.Length > 0)
            {
                CombatController.Instance._buttonInput._defenseCDTime.Text = string.Empty;
            }

            CombatController.Instance._buttonInput._defenseCDMask.renderer.enabled = false;
        }
	}
	
	public void ForceLockButton( BUTTONID bid , float time)
	{
		 StartCoroutine(LockButtonSecond(bid,time));
	}
    /// <summary>
    /// Changes visibility only when the current active flag differs, so repeat calls do not reset
    /// the children.
    /// </summary>
    public void SetButtonActive(BUTTONID id, bool active)
    {
        UIButton button = null;
        if (id == BUTTONID.SKILL1)
        {
            button = _button1;
        }
        else if (id == BUTTONID.SKILL2)
        {
            button = _button2;
        }
        else if (id == BUTTONID.SKILL3)
        {
            button = _button3;
        }
        else if (id == BUTTONID.ATTACK)
        {
            button = _button0;
        }
        else if (id == BUTTONID.POWER)
        {
            button = _button4;
        }
        else if (id == BUTTONID.POWER2)
        {
            button = _button5;
        }
        else if (id == BUTTONID.BAG)
        {
        }
        else if (id == BUTTONID.PAUSE)
        {
            button = _button7;
        }
		
        if (button != null && button.gameObject.active != active)
        {
            button.gameObject.SetActiveRecursively(active);
        }
    }
	/// <summary>
	/// Toggles whether the button takes input without hiding it; SKILL2 is ignored while
	/// ForceLockButton holds it.
	/// </summary>
	public void SetButtonState( BUTTONID id , bool active)
	{
        UIButton button = null;
        if (id == BUTTONID.SKILL1)
        {
            button = _button1;
        }
        else if (id == BUTTONID.SKILL2 && !_forceLock2)
        {
            button = _button2;
        }
        else if (id == BUTTONID.SKILL3)
        {
            button = _button3;
        }
		else if ( id ==  BUTTONID.ATTACK )
		{
			button = _button0;
		}
        else if (id == BUTTONID.POWER)
        {
            button = _button4;
        }
        else if (id == BUTTONID.POWER2)
        {
            button = _button5;
        }
        else if (id == BUTTONID.BAG)
        {
        }
        else if (id == BUTTONID.PAUSE)
        {
            button = _button7;
        }

        if (button != null)
        {
            button.controlIsEnabled = active;
        }
	}

    #region connection
    /// <summary>
    /// Listeners are added with +=; registering the same delegate twice makes it fire twice.
    /// </summary>
    public void ConnectionFunction(ButtonPress bp)
    {
        ButtonPressAction += bp;
    }
    /// <summary>
    /// Central dispatch for touch, gamepad and callback input. While the tutorial block is running
    /// and not finished, presses are dropped but releases still pass through, so a held button can
    /// still be let go. After the listeners run, presses of ATTACK and SKILL1 are reported to the
    /// tutorial as steps 1 and 2.
    /// </summary>
    public void ButtonAction(bool isPress, BUTTONID buttonId)
    {
        Logger.log(LOG_TYPE.AllInput, isPress + " " +buttonId);
        
		if(!TutorialManager.Instance.IsTutorialBlockFinish)
		{
        	if( TutorialManager.Instance.IsTutorialBlock  && isPress )
			{
				return;
			}
		}
        if (ButtonPressAction != null)
        {
            ButtonPressAction(isPress, buttonId);
        }

        if (isPress)
        {
            if (buttonId == BUTTONID.ATTACK)
            {
				TutorialManager.Instance.OnPressButton(1);
            }
            else if (buttonId == BUTTONID.SKILL1)
            {
                TutorialManager.Instance.OnPressButton(2);
            }
        }
    }
    #endregion
    /// <summary>
    /// Moves the HUD along z to depth 200; MoveOut uses -200, the same values that Joystick uses
    /// for its own depth.
    /// </summary>
    public void MoveIn()
    {
        Vector3 pos = transform.position;
        pos.z = 200f;
        transform.position = pos;
    }
    public void MoveOut()
    {
        Vector3 pos = transform.position;
        pos.z = -200f;
        transform.position = pos;
    }
    /// <summary>
    /// Skipped while combat is paused. The press chain is else-if, so at most one gamepad press is
    /// handled per frame, and attack wins over the skills. Release checks are independent, so
    /// several can fire in the same frame.
    /// </summary>
    new public void Update()
    {
        if (CombatController._inPause)
            return;
        bool attackDown = GamepadHelper.GetKeyDown(gamepadbtnAttact);
        bool skill1Down = GamepadHelper.GetKeyDown(gamepadbtnSkill1);
        bool skill2Down = GamepadHelper.GetKeyDown(gamepadbtnSkill2);
        bool skill3Down = GamepadHelper.GetKeyDown(gamepadbtnSkill3);
        bool hpDown = GamepadHelper.GetKeyDown(gamepadbtn_hp);
        bool rageDown = GamepadHelper.GetKeyDown(gamepadbtn_rp);

        if (attackDown && _button0 != null && _button0.gameObject.active)
        {
            _button0.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            ButtonAction(true, BUTTONID.ATTACK);
        }
        else if (skill1Down && _button1 != null && _button1.gameObject.active)
        {
            _button1.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            ButtonAction(true, BUTTONID.SKILL1);
        }
        else if (skill2Down && _button2 != null && _button2.gameObject.active)
        {
            _button2.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            ButtonAction(true, BUTTONID.SKILL2);
        }
        else if (skill3Down && _button3 != null && _button3.gameObject.active)
        {
            _button3.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            ButtonAction(true, BUTTONID.SKILL3);
        }
        else if (hpDown && _button4 != null && _button4.gameObject.active)
        {
            _button4.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            ButtonInput.Instance.OnReleaseInPowerButton();
        }
        else if (rageDown && _button5 != null && _button5.gameObject.active)
        {
            _button5.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            ButtonInput.Instance.OnReleaseInPower2Button();
        }


        bool attackUp = GamepadHelper.GetKeyUp(gamepadbtnAttact);
        bool skill1Up = GamepadHelper.GetKeyUp(gamepadbtnSkill1);
        bool skill2Up = GamepadHelper.GetKeyUp(gamepadbtnSkill2);
        bool skill3Up = GamepadHelper.GetKeyUp(gamepadbtnSkill3);
        bool hpUp = GamepadHelper.GetKeyUp(gamepadbtn_hp);
        bool rageUp = GamepadHelper.GetKeyUp(gamepadbtn_rp);

        if (attackUp && _button0 != null && _button0.gameObject.active)
        {
            _button0.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            ButtonAction(false, BUTTONID.ATTACK);
        }
        if (skill1Up && _button1 != null && _button1.gameObject.active)
        {
            _button1.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            ButtonAction(false, BUTTONID.SKILL1);
        }
        if (skill2Up && _button2 != null && _button2.gameObject.active)
        {
            _button2.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            ButtonAction(false, BUTTONID.SKILL2);
        }
        if (skill3Up && _button3 != null && _button3.gameObject.active)
        {
            _button3.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            ButtonAction(false, BUTTONID.SKILL3);
        }
        // Potion releases only reset the visual state; they send no release event.
        if (hpUp && _button4 != null && _button4.gameObject.active)
        {
            _button4.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        if (rageUp && _button5 != null && _button5.gameObject.active)
        {
            _button5.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }

		// While the block tutorial runs, every frame in which SKILL2 is held sends another block
		// press.
		if(TutorialManager.Instance.IsTutorialBlock && _button2.controlState == UIButton.CONTROL_STATE.ACTIVE)
		{
			CombatController.Instance.PressBlockButton();
		}
    }
	
	/// <summary>
	/// Id 0 is the health pair and id 1 is the rage pair; other ids do nothing. When hide is true,
	/// the icon is hidden and the count is shown, filled from the inventory's drug count at the
	/// same index.
	/// </summary>
	public void SetHCIconState(int id, bool hide)
	{
        if (id == 0)
        {
            _hcIcon1.Hide(hide);

            _hpCount.Hide(!hide);
            if (hide == true)
            {
                _hpCount.Text = GameManager.Instance.PlayerProfile.PlayerInventory.GetDrugCount(0).ToString();
            }
        }
        else if (id == 1)
        {
            _hcIcon2.Hide(hide);

            _rageCount.Hide(!hide);
            if (hide == true)
            {
                _rageCount.Text = GameManager.Instance.PlayerProfile.PlayerInventory.GetDrugCount(1).ToString();
            }
        }
	}
	
    /// <summary>
    /// Builds the HUD from _hubPrefab and finds each part by its child name. A missing child makes
    /// the GetComponent call on a null Transform throw. The instance is then parented under this
    /// object and the health and rage counters start hidden.
    /// </summary>
    void Awake()
    {
        _instance = this;

        GameObject hubIns = Instantiate(_hubPrefab) as GameObject;
        _button0 = hubIns.gameObject.transform.FindChild("AttackButton").GetComponent(typeof(UIButton)) as UIButton;
        _button1 = hubIns.gameObject.transform.FindChild("Skill1Button").GetComponent(typeof(UIButton)) as UIButton;
        _button2 = hubIns.gameObject.transform.FindChild("Skill2Button").GetComponent(typeof(UIButton)) as UIButton;
        _button3 = hubIns.gameObject.transform.FindChild("Skill3Button").GetComponent(typeof(UIButton)) as UIButton;
        _button4 = hubIns.gameObject.transform.FindChild("potionButton").GetComponent(typeof(UIButton)) as UIButton;
        _button5 = hubIns.gameObject.transform.FindChild("manaButton").GetComponent(typeof(UIButton)) as UIButton;
        _hcIcon1 = _button4.transform.FindChild("hcIcon").GetComponent(typeof(PackedSprite)) as PackedSprite;
        _hpCount = _button4.transform.FindChild("countText").GetComponent(typeof(SpriteText)) as SpriteText;
        _hcIcon2 = _button5.transform.FindChild("hcIcon").GetComponent(typeof(PackedSprite)) as PackedSprite;
        _rageCount = _button5.transform.FindChild("countText").GetComponent(typeof(SpriteText)) as SpriteText;

        _chargeCDTime = _button3.transform.FindChild("CD_Text").GetComponent(typeof(SpriteText)) as SpriteText;
        _chargeCDMask = _button3.transform.FindChild("mask").GetComponent(typeof(PackedSprite)) as PackedSprite;

        _defenseCDTime = _button2.transform.FindChild("CD_Text").GetComponent(typeof(SpriteText)) as SpriteText;
        _defenseCDMask = _button2.transform.FindChild("mask").GetComponent(typeof(PackedSprite)) as PackedSprite;

        hubIns.transform.parent = gameObject.transform;

        _hcIcon1.Hide(true);
        _hcIcon2.Hide(true);

        _hpCount.Hide(true);
        _rageCount.Hide(true);
        AdjustButtonSizeAndPos();
    }

    void AdjustButtonSizeAndPos()
    { 
    }
    
    #region button callbacks

    /// <summary>
    /// Resets the edge-tracking flags before the polling coroutine starts, then gives each button a
    /// method on this object to invoke by name.
    /// </summary>
    void Start()
    {
        _latsActive0 = false;
        _latsActive1 = false;
        _latsActive2 = false;
        _latsActive3 = false;
		_forceLock2 = false ;

        StartCoroutine(CheckButtonState());
        _button0.scriptWithMethodToInvoke = this;
        // Buttons 0 to 3 get an empty handler, because their press and release reach ButtonAction
        // through CheckButtonState.
        _button0.methodToInvoke = "OnReleaseDoNothing";
        
        _button1.scriptWithMethodToInvoke = this;
        _button1.methodToInvoke = "OnReleaseDoNothing";

        _button2.scriptWithMethodToInvoke = this;
        _button2.methodToInvoke = "OnReleaseDoNothing";

        _button3.scriptWithMethodToInvoke = this;
        _button3.methodToInvoke = "OnReleaseDoNothing";

        _button4.scriptWithMethodToInvoke = this;
        _button4.methodToInvoke = "OnReleaseInPowerButton";

        _button5.scriptWithMethodToInvoke = this;
        _button5.methodToInvoke = "OnReleaseInPower2Button";

        _button7.scriptWithMethodToInvoke = this;
        _button7.methodToInvoke = "OnReleaseInPauseButton";


		// Both cooldown displays start hidden and empty until LockButtonSecond shows them.
		_chargeCDMask.renderer.enabled = false ;
		_chargeCDTime.Text = string.Empty ;
		_defenseCDMask.renderer.enabled = false ;
		_defenseCDTime.Text = string.Empty ;
    }
   public void OnReleaseDoNothing()
   {
   }
   public void OnReleaseInPowerButton()
   {
      ButtonAction(true, BUTTONID.POWER);
   }
   public void OnReleaseInPower2Button()
   {
      ButtonAction(true, BUTTONID.POWER2);
   }
   public void OnReleaseInBagButton()
   {
      ButtonAction(true, BUTTONID.BAG);
   }
   public void OnReleaseInPauseButton()
   {
       ButtonAction(true, BUTTONID.PAUSE);
   }
   #endregion
   /// <summary>
   /// Every 0.02 seconds, compares each combat button's control state with the last one seen. It
   /// sends one press when the button turns ACTIVE and one release when it leaves ACTIVE. The loop
   /// never exits and stops only when the coroutine ends along with this object.
   /// </summary>
   IEnumerator CheckButtonState()
   {
       while (true)
       {
           bool isActive = false;
           if (_button0.controlState == UIButton.CONTROL_STATE.ACTIVE)
           {
               isActive = true;
           }
           else
           {
               isActive = false;
           }
           if (_latsActive0 != isActive)
           {
               _latsActive0 = isActive;
               ButtonAction(_latsActive0, BUTTONID.ATTACK);
           }

           if (_button1.controlState == UIButton.CONTROL_STATE.ACTIVE)
           {
               isActive = true;
           }
           else
           {
               isActive = false;
           }
           if (_latsActive1 != isActive)
           {
               _latsActive1 = isActive;
               ButtonAction(_latsActive1, BUTTONID.SKILL1);
           }

           if (_button2.controlState == UIButton.CONTROL_STATE.ACTIVE)
           {
               isActive = true;
           }
           else
           {
               isActive = false;
           }
           if (_latsActive2 != isActive)
           {
               _latsActive2 = isActive;
               ButtonAction(_latsActive2, BUTTONID.SKILL2);
           }

           if (_button3.controlState == UIButton.CONTROL_STATE.ACTIVE)
           {
               isActive = true;
           }
           else
           {
               isActive = false;
           }
           if (_latsActive3 != isActive)
           {
               _latsActive3 = isActive;
               ButtonAction(_latsActive3, BUTTONID.SKILL3);
           }
           yield return new WaitForSeconds(0.02f);
       }
   }

}
