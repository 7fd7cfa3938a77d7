/*
 * Floating enemy name label that follows an anchor, projected through the main camera onto the UI
 * camera at _depth. It is hidden once the enemy dies. Dismiss clears the references and returns it
 * to the pool.
 */
using UnityEngine;

public class MonsterName : MonoBehaviour
{
    public SpriteText _name;

    private Camera _mainCamera;
    private Camera _uiCamera;
    private Transform _transform;
    private Transform _anchor;
	public float _depth = 180f;

    private ActionController _enemy;

    public Transform Anchor
    {
        get { return _anchor; }
        set 
        { 
            _anchor = value;
            // The anchor must have a parent; that parent's ActionController supplies the alive
            // check.
            _enemy = _anchor.parent.gameObject.GetComponent<ActionController>();
        }
    }

    private void Awake()
    {
        _transform = transform;
        _mainCamera = Camera.mainCamera;
        _uiCamera = UIManager.mainCamera;
    }

    public void SetName(string name)
    {
        _name.Text = name;
        _name.Hide(false);
    }

    public void Dismiss()
    {
        _enemy = null;
        _anchor = null;

        if (GameObjectPool.Instance != null)
        {
            GameObjectPool.Instance.Release(gameObject);
        }
    }

	private void LateUpdate()
	{
		if (_mainCamera != null && _uiCamera != null && _anchor != null)
		{
            if (_enemy != null && (!_enemy.IsAlive))
            {
                // Hiding does not stop positioning, and a later SetName shows the label again.
                _name.Hide(true);
            }

			Vector3 pos = _mainCamera.WorldToViewportPoint(_anchor.position);
			pos.z = _depth;
			_transform.position = _uiCamera.ViewportToWorldPoint(pos);
		}
	}
}
