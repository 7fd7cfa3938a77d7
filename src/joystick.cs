/*
 * Turns keyboard and gamepad axes into movement events for the player. Update reads two pairs of
 * axes and sets each component of _position to -1, 0 or 1. MovePad then turns that vector into a
 * flat world direction and sends it to the PadPressAction listeners. A release on an axis is sent
 * only after it has read zero for over 0.15 seconds. MoveIn and MoveOut switch a static depth that
 * also turns input handling on and off.
 */
using UnityEngine;

public class Joystick : MonoBehaviour {
    /// <summary>
    /// 摇杆代理
    /// </summary>
    /// <param name="isPress">是否按下</param>
    /// <param name="dir">向量坐标（3D视角下的）</param>
    public delegate void PadPress(bool isPress, Vector3 dir);
    public PadPress PadPressAction;
    /// <summary>
    /// Static, so it is shared by every Joystick. A negative value makes MovePad ignore all input,
    /// and LateUpdate also uses it as the camera depth.
    /// </summary>
    static int _zPos = 200;

    bool _isActiceMove;
    Transform _transform;
    Camera _uiCamera;
    PackedSprite _sprite;
    int _inputHStopCounter;
    int _inputVStopCounter;
    float _inputHorizontal;
    float _inputVertical;
    bool _bHIsMoving;
    bool _bVIsMoving;
    float _fHKeyUpTime;
    float _fVKeyUpTime;
    float _XinputHorizontal;
    float _XinputVertical;
    bool _tutorial;

    int _fingerId = -1;
    Vector3 _position = Vector3.zero;
    Vector3 _guiCenter = Vector3.zero;
    Vector3 _screenPos = Vector3.zero;
    #region connection
    public void ConnectionFunction(PadPress pp)
    {
        PadPressAction += pp;
    }

    /// <summary>
    /// Rotates the pad vector by the main camera so that "up" means away from the camera. It then
    /// drops the vertical part and normalizes. Example: (0,0,1) with a camera tilted down becomes
    /// the camera's forward direction laid flat on the ground at unit length. A zero vector stays
    /// zero, and it is sent as the release.
    /// </summary>
    public void MovePad(bool isPress, Vector3 dir)
    {
        if (_zPos < 0)
            return;
        if (isPress)
        { 
            TutorialManager.Instance.OnPressButton(0);
        }

        Logger.log(LOG_TYPE.AllInput, isPress + dir.ToString());
        if (PadPressAction != null)
        {
            Vector3 vDir = CameraController.Inst().MainCamera.transform.TransformDirection(dir);

            vDir.y = 0.0f;
            vDir.Normalize();
            PadPressAction(isPress , vDir );
        }
    }

    void OnDestroy()
    {
        PadPressAction = null;
    }
    #endregion
    public void MoveIn()
    {
        _zPos = 200;
    }

    /// <summary>
    /// The release is sent before _zPos goes negative, because MovePad ignores every call after
    /// that.
    /// </summary>
    public void MoveOut()
    {
        IsActiveMove = false;
        _position = Vector3.zero;
        MovePad(false, _position);
        _zPos = -200;
    }

    public Vector3 Position
    {
        get { return _position; }
        set { _position = value; }
    }

    #region input

    public void Awake()
    {
        _transform = transform;
		_uiCamera = UIManager.mainCamera;
		_sprite = GetComponent<PackedSprite>() ;
        IsActiveMove = false;
		_tutorial = false;
        _zPos = 200;

        AdjustButtonSizeAndPos();
    }

    public void AdjustButtonSizeAndPos()
    {
    }

    public void Disable()
    {
    }

    /// <summary>
    /// The setter also shows or hides the sprite, so the flag and what is on screen always change
    /// together.
    /// </summary>
    public bool IsActiveMove
    {
        set 
		{
			_isActiceMove = value ;
			if( _isActiceMove)
			{
				this._sprite.Hide( false );	
			}
			else
			{
				this._sprite.Hide( true );	
			}
		}
		get
		{
			return _isActiceMove ;	
		}
    }

    void validCenter()
    {
        float border = Screen.width / 10;

        if (_guiCenter.x < border)
            _guiCenter.x = border;

        if (_guiCenter.z < border)
            _guiCenter.z = border;
    }
    new public void Update()
    {
        if (CombatController._inPause)
            return;

        _inputHorizontal = Input.GetAxis("Horizontal");
        _inputVertical = Input.GetAxis("Vertical");

        _XinputHorizontal = Input.GetAxis("LeftRightAxis");
        _XinputVertical = Input.GetAxis("UpDownAxis");
        // A reading counts only beyond ±0.3; past that, the component becomes a full -1 or 1. Each
        // active source calls MovePad again, so one frame can send several presses.
        if ( _inputHorizontal < -0.3f || _inputHorizontal > 0.3f)
        {
            _position.x = _inputHorizontal < 0f ? -1 : 1;
            MovePad(true, _position);

            _bHIsMoving = true;
            _fHKeyUpTime = 0f;
        }

        if (_XinputHorizontal < -0.3f || _XinputHorizontal > 0.3f)
        {
            _position.x = _XinputHorizontal < 0f ? -1 : 1;
            MovePad(true, _position);

            _bHIsMoving = true;
            _fHKeyUpTime = 0f;
        } 


        if (_inputVertical < -0.3f || _inputVertical > 0.3f)
        {
            _position.z = _inputVertical < 0f ? -1 : 1;
            MovePad(true, _position);

            _bVIsMoving = true;
            _fVKeyUpTime = 0f;
        }

        if (_XinputVertical < -0.3f || _XinputVertical > 0.3f)
        {
            _position.z = _XinputVertical < 0f ? -1 : 1;
            MovePad(true, _position);

            _bVIsMoving = true;
            _fVKeyUpTime = 0f;
        } 


        // Starts a release timer on the first frame a source reads zero. _fHKeyUpTime equal to 0
        // means no timer is running, which is why it is compared with 0.01. Example: zero first
        // seen at t=5.00, the release is sent at the first frame after t=5.15. A new press sets
        // the timer back to 0.
        if (_bHIsMoving)
        {
            if (_inputHorizontal == 0f || _XinputHorizontal == 0f)
            {
                if (_fHKeyUpTime < 0.01f)
                {
                    _fHKeyUpTime = Time.realtimeSinceStartup;
                }
                else if (Time.realtimeSinceStartup - _fHKeyUpTime > 0.15f)
                {
                    _position.x = 0f;
                    MovePad(false, _position);

                    _bHIsMoving = false;
                    _fHKeyUpTime = 0f;
                }
            }
        }

        if (_bVIsMoving)
        {
            if (_inputVertical == 0f || _XinputVertical == 0f)
            {
                if (_fVKeyUpTime < 0.01f)
                {
                    _fVKeyUpTime = Time.realtimeSinceStartup;
                }
                else if (Time.realtimeSinceStartup - _fVKeyUpTime > 0.15f)
                {
                    _position.z = 0f;
                    MovePad(false, _position);

                    _bVIsMoving = false;
                    _fVKeyUpTime = 0f;
                }
            }

        }
    }

    public void OnGamePause()
    {
        ReleaseMove();
    }
    /// <summary>
    /// Clears the touch id and sends a zero release, so listeners stop movement; it then hides the
    /// sprite.
    /// </summary>
    public void ReleaseMove()
    {
        _fingerId = -1;
        _position = Vector3.zero;
        MovePad(false, _position);
        IsActiveMove = false;
    } 
    #endregion
    /// <summary>
    /// While active, keeps the sprite at _guiCenter on screen, using its z as screen y and _zPos as
    /// depth. Tutorial mode skips this so the fixed position from TutorialShow is kept.
    /// </summary>
    new void LateUpdate()
    {
        if (_uiCamera != null)
        {
            if (_isActiceMove)
            {
				if(_tutorial)
				{
					return ;
				}
                _screenPos.x = _guiCenter.x;
                _screenPos.y = _guiCenter.z;
                _screenPos.z = _zPos;

                _transform.position = _uiCamera.ScreenToWorldPoint(_screenPos);
            }
        }
    }

	[ContextMenu("TutorialShow")]
	public void TutorialShow()
	{
		IsActiveMove = true ;
		_tutorial = true ;
		
		// Sets a world position directly; LateUpdate will not move it while _tutorial is true.
		Vector3 pos = new Vector3(-280f,-190f,110f);
		_transform.position = pos;
	}
	
	[ContextMenu("TutourialHide")]
	public void TutourialHide()
	{
		_tutorial = false;
        IsActiveMove = false;
        _position = Vector3.zero;
		ParticleManager.Instance.StopParticle(_pid , 0.0f);
	}
	int _pid ;
}
