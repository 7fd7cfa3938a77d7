/*
 * Places a UI-camera arrow sprite that points the player toward a tracked world object. Each
 * Update projects the object into main-camera screen space. When it lies past the screen edges,
 * the arrow moves to where the player-to-object line leaves the screen and turns toward that edge.
 * Otherwise the arrow is hidden, or, for avatar indicators, kept upright over the anchor. Player
 * indicators skip the edge logic entirely. Self and PlayerTransform must both be set first;
 * Dismiss clears them and pools the object.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public ARROW_TYPE _type;

    private bool _isDoor;
    private Camera _uiCamera;
    private Transform _transform;
    private Transform _anchor;
    private PackedSprite _arrowSprite;
    private Transform _fontTransform;
    private ActionController _ac;
	public float _depth = 500f;
	private Vector3 _euler = Vector3.zero;
    private Vector3 _centerOffset = new Vector3(0, 1, 0);
    private Vector3 _playerAnchorOffset = new Vector3(0, 110, 500);
	private float _screenOffset = 30;
	/// <summary>
	/// Inset in pixels from the edge where the arrow is drawn. Awake replaces it with the sprite
	/// width for indicator types, and IsDoor with 40.
	/// </summary>
	private float _offset = 15;

    public bool IsDoor
    {
        set
        { 
            // Any assignment, true or false, switches to door placement: aim at the pivot itself,
            // sit 40 pixels in from the edge, and count the target as off-screen as soon as it
            // crosses an edge.
            _isDoor = value;
            _centerOffset = Vector3.zero;
            _offset = 40;
            _screenOffset = 0;
        }
    }
    private Transform _self;
    public Transform Self
    {
        set 
        { 
            // value must be non-null, because its GameObject is read to cache the ActionController
            // used for the walk-state check and the dead-target hide.
            _self = value;
            _ac = _self.gameObject.GetComponent<ActionController>();
        }
    }
    private Transform _playerTransorm;
    public Transform PlayerTransform
    { 
        set { _playerTransorm = value; }
    }

    public Transform Anchor
    {
        set { _anchor = value; }
    }
	private void Awake()
	{
		_transform = transform;
		_uiCamera = UIManager.mainCamera;
		_arrowSprite = GetComponent<PackedSprite>();

        // An IsDoor assignment made after Awake replaces this inset with 40.
        if (_type == ARROW_TYPE.AVATAR_INDICATOR || _type == ARROW_TYPE.PLAYER_INDICATOR)
        {
            this._offset = this._arrowSprite.width;
        }

        SpriteText s = GetComponentInChildren<SpriteText>();
        // The label child is optional; when present it is kept upright while the arrow turns.
        if (s)
        {
            _fontTransform = s.transform;
        }
	}
	private void Update()
	{
        // Stays idle until both transforms are assigned; Dismiss nulls them so a pooled arrow
        // stops moving.
        if (_self == null || _playerTransorm == null)
            return;

        Vector3 selfInScreen = CameraController.Inst().MainCamera.WorldToScreenPoint(_self.position + _centerOffset);

        // With no ActionController the else branch below runs, so _anchor must be set in that
        // case; tempPos is used directly as a UI-camera position.
        if (_type == ARROW_TYPE.PLAYER_INDICATOR)
        {
            if (_ac != null && _ac.CurrentState != ACTION_STATE.ACTION_WALK)
            {
                Vector3 tempPos = this._playerAnchorOffset;
                tempPos.z = this._depth;

                this._transform.position = tempPos;
            }
            else
            {
                Vector3 pos = CameraController.Inst().MainCamera.WorldToViewportPoint(this._anchor.position);
                pos.z = this._depth;
                this._transform.position = _uiCamera.ViewportToWorldPoint(pos);
            }
            return;
        }

        // For a point behind the camera (z < 0), x and y are negated before the off-screen test
        // and the edge placement.
        if (selfInScreen.z < 0)
        {
            selfInScreen.x = -selfInScreen.x;
            selfInScreen.y = -selfInScreen.y;
        }

        // With the default margin of 30, the target must be more than 30 pixels past an edge; door
        // arrows use 0.
        if (selfInScreen.x < -_screenOffset || selfInScreen.x > Screen.width + _screenOffset || selfInScreen.y < -_screenOffset || selfInScreen.y > Screen.height + _screenOffset)
        {
            this._arrowSprite.Hide(false);
            Vector3 playerInScreen = CameraController.Inst().MainCamera.WorldToScreenPoint(_playerTransorm.position);

            // This is the screen-space line y = kx + b through the player and the target. bottomX
            // is where it meets the bottom edge, leftY its y at the left edge, topX where it meets
            // the top and rightY its y at the right edge. Example: player (400,300), target
            // (800,-100) gives k = -1, b = 700, and the bottom crossing x = 700.
            float k = (playerInScreen.y - selfInScreen.y) / (playerInScreen.x - selfInScreen.x);
            float b = playerInScreen.y - k * playerInScreen.x;
            float bottomX = -b / k;
            float leftY = b;
            float topX = (Screen.height - b) / k;
            float rightY = k * Screen.width + b;

            float xx = 0;
            float yy = 0;
            float angle = 0;

            // The target's quadrant relative to the player picks two candidate edges. The top or
            // bottom edge wins when its crossing lies within the screen width; otherwise the side
            // edge is used. The angles are 180 for bottom, 90 for left, 0 for top and 270 for
            // right.
            if (selfInScreen.x < playerInScreen.x && selfInScreen.y < playerInScreen.y)
            {
                if (InScreenWidth(bottomX))
                {
                    xx = bottomX;
                    yy = _offset;
                    angle = 180;
                }
                else
                {
                    xx = _offset;
                    yy = leftY;
                    angle = 90;
                }
            }
            else if (selfInScreen.x < playerInScreen.x && selfInScreen.y > playerInScreen.y)
            {
                if (InScreenWidth(topX))
                {
                    xx = topX;
                    yy = Screen.height - _offset;
                    angle = 0;
                }
                else
                {
                    xx = _offset;
                    yy = leftY;
                    angle = 90;
                }
            }
            else if (selfInScreen.x > playerInScreen.x && selfInScreen.y > playerInScreen.y)
            {
                if (InScreenWidth(topX))
                {
                    xx = topX;
                    yy = Screen.height - _offset;
                    angle = 0;
                }
                else
                {
                    xx = Screen.width - _offset;
                    yy = rightY;
                    angle = 270;
                }
            }
            else
            {
                // This branch also takes targets level with the player in x or y. Tracing the
                // example above: target (800,-100) is right of and below player (400,300). On a
                // screen 1024 wide, bottomX = 700 passes InScreenWidth, so the arrow goes to (700,
                // _offset) with angle 180.
                if (InScreenWidth(bottomX))
                {
                    xx = bottomX;
                    yy = _offset;
                    angle = 180;
                }
                else
                {
                    xx = Screen.width - _offset;
                    yy = rightY;
                    angle = 270;
                }
            }

            Vector3 tempxy = Vector3.zero;
            tempxy.x = xx;
            tempxy.y = yy;
            tempxy.z = _depth;

            _transform.position = _uiCamera.ScreenToWorldPoint(tempxy);

            if (!_isDoor)
            {
                // Non-avatar arrows get an extra half turn, so bottom becomes 360; door arrows are
                // never rotated here.
                if (_type != ARROW_TYPE.AVATAR_INDICATOR)
                    angle = angle + 180;
                _euler.z = angle;
				_transform.rotation = Quaternion.Euler(_euler);
				if (_fontTransform)
				{
					// 箭头旋转的时候,箭头下方的字不旋转
					_fontTransform.rotation = Quaternion.identity;
				}

                // A dead target's arrow is hidden again after the Hide(false) above, every frame
                // it stays off-screen.
                if (_ac != null && !_ac.IsAlive)
                {
                    this._arrowSprite.Hide(true);
                }
            }
        }
        else if(_type == ARROW_TYPE.AVATAR_INDICATOR)
        {
			_transform.rotation = Quaternion.identity;
			if (_fontTransform)
			{
				// 箭头旋转的时候,箭头下方的字不旋转
				_fontTransform.rotation = Quaternion.identity;
			}

            Vector3 pos = CameraController.Inst().MainCamera.WorldToViewportPoint(_anchor.position);
            pos.z = _depth;
            this._transform.position = _uiCamera.ViewportToWorldPoint(pos);
        }
        else
        {
            this._arrowSprite.Hide(true);
        }
	}

    /// <summary>
    /// Half-open range [0, Screen.width): x equal to Screen.width counts as outside and sends the
    /// arrow to the side edge.
    /// </summary>
    private bool InScreenWidth(float x)
    {
        if (x >= 0 && x < Screen.width)
        {
            return true;
        }

        return false;
    }

    public void Dismiss() 
    {
        _self = null;
        _ac = null;
        _playerTransorm = null;
        if (GameObjectPool.Instance != null)
        {
            GameObjectPool.Instance.Release(gameObject);
        }
    }
}
