/*
 * Health bar drawn on the UI camera over a world anchor, built from two PackedSprites. _up snaps
 * to the target fraction, while _center eases toward it in LateUpdate, so a change shows as a
 * shrinking trail. Widths are fractions of the full sizes captured in Awake. LateUpdate also
 * reprojects the anchor through the main camera each frame.
 */
using UnityEngine;

public class EZBloodBar : MonoBehaviour
{
    private Vector2 _tmpSize = Vector2.zero;
    
    public PackedSprite _down;
    public PackedSprite _center;
    public PackedSprite _up;

    public Transform Anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    public bool Enable
    {
        get
        {
            return this._enable;
        }
        set
        {
            this._enable = value;
            // Toggles this object and all its children; LateUpdate also turns them off itself when
            // the value reaches zero.
            this.gameObject.SetActiveRecursively(this._enable);
        }
    }

    private bool _enable = true;

    private Vector2 _centerSize;
    private Vector2 _upSize;
    private Camera _mainCamera;
    private Camera _uiCamera;
    private Transform _transform;
    private Transform _anchor;
    private float _target;
    private float _current;
	public float _depth = 1000f;

    private void Awake()
    {
        _transform = transform;
        _mainCamera = Camera.mainCamera;
        _uiCamera = UIManager.mainCamera;
        _centerSize.x = _center.width;
        _centerSize.y = _center.height;
        _upSize.x = _up.width;
        _upSize.y = _up.height;
    }

    /// <summary>
    /// Clamps to [0,1] and moves only the target, so _center animates. SetValue also snaps
    /// _current and _center, so nothing animates.
    /// </summary>
    public void ChangeValue(float toTarget)
    {
        if (toTarget <= 0) toTarget = 0;
        if (toTarget > 1) toTarget = 1;
        _target = toTarget;
        ReCalUp();
    }
    public void SetValue(float toTarget)
    {
        if (toTarget <= 0) toTarget = 0;
        if (toTarget > 1) toTarget = 1;
        _current = _target = toTarget;
        ReCalUp();
        _center.SetSize(_centerSize.x * _current, _centerSize.y);
    }

    /// <summary>
    /// The width is _target times the full _up width; the height stays unchanged.
    /// </summary>
    public void ReCalUp()
    {
        _tmpSize = _upSize;
        _tmpSize.x *= _target;
        _up.SetSize(_tmpSize.x, _tmpSize.y);
    }

	private void LateUpdate()
	{
		if (_mainCamera != null && _uiCamera != null && _anchor != null)
		{
			// At zero health the whole bar deactivates, which also stops further LateUpdate calls.
			if (_target <= 0)
			{
				this.gameObject.SetActiveRecursively(false);
			}
			if (Mathf.Abs(_current - _target) > 0.005)
			{
				// Closes a fixed share of the gap each frame: current 1, target 0.5 and deltaTime
				// 0.1 give 0.9. The 0.005 threshold stops the easing.
				_current = Mathf.Lerp(_current, _target, Time.deltaTime * 2);
				_tmpSize = _centerSize;
				_tmpSize.x *= _current;
				_center.SetSize(_tmpSize.x, _tmpSize.y);
			}
			Vector3 pos = _mainCamera.WorldToViewportPoint(_anchor.position);
			pos.z = _depth;
			_transform.position = _uiCamera.ViewportToWorldPoint(pos);
		}
	}

    public void Dismiss()
    {
        if (GameObjectPool.Instance != null)
        {
            GameObjectPool.Instance.Release(gameObject);
        }
    }
}
