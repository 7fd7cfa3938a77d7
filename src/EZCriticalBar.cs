/*
 * Shows a critical-hit panel for _UIShowLife seconds, playing the animation for the combo
 * counter's current critical level. Show arms a timer and a one-shot flag. LateUpdate turns that
 * flag into one reset of the panel, counts the timer down to hide it, and grows the scale toward
 * _finaleScale. It also keeps the bar over Anchor by projecting the anchor from the main camera
 * into the UI camera.
 */
using UnityEngine;

public class EZCriticalBar : MonoBehaviour {
	static private EZCriticalBar _instance = null;
	
    public PackedSprite _criticalPanel;
    private Transform _criticalPanelTransform;

    private Camera _mainCamera;
    private Camera _uiCamera;
    private Transform _transform;
	private Transform _anchor;
	public Transform Anchor {
		get { return _anchor; }
		set { _anchor = value; }
	}
	
	public static EZCriticalBar Instance {
		get {
			// The !_instance test also catches a cached component that Unity has destroyed but
			// whose C# reference is not yet null.
			if (_instance == null || !_instance) {
				_instance = Object.FindObjectOfType(typeof(EZCriticalBar)) as EZCriticalBar;
			}
			return _instance;
		}
	}
	
	private void OnDestroy() {
		_instance = null;
	}
	
    private void Awake() {
        _transform = transform;
        _criticalPanelTransform = _criticalPanel.transform;

        _mainCamera = Camera.mainCamera;
        _uiCamera = UIManager.mainCamera;
    }
	
	
	public float _UIShowLife;
	private float _currUIShowLife;
		
	public float _startScale;
	public float _finaleScale;
	
	private void ShowUI(bool show) {
		if (show) {
            _criticalPanel.Hide(false);
            
            _criticalPanelTransform.localScale = new Vector3(_startScale, _startScale, 1);
			
			
			int level = ComboCounter.Instance.CurrentCriLevel;
            _criticalPanel.PlayAnim(level);	
			
		} else {
            _criticalPanel.Hide(true);
		}
	}
	
	
	private bool _showUI;
	public float _depth = 1000;
	public void Show(bool isShow) {
		if (isShow) {
			_currUIShowLife = _UIShowLife;
			_showUI = true;
		} else {
			_currUIShowLife = 0;
			_showUI = false;
		}
	}
	
	private void LateUpdate() {
		
		if (_currUIShowLife > 0) {
            if (_showUI) {
                ShowUI(true);
            }

            _currUIShowLife -= Time.deltaTime;
			
			if (_currUIShowLife <= 0) {
                ShowUI(false);
			}
		}
		
		
		// The scale grows by 0.1 per frame, so it can overshoot _finaleScale by up to 0.1; start 1
		// and finale 1.25 stop at about 1.3. The offset shifts the panel left by half its scaled
		// width and up by its scaled height.
		if (!(_criticalPanelTransform.localScale.x >= _finaleScale)) {
			_criticalPanelTransform.localScale += new Vector3(0.1f, 0.1f, 0);
				
			Vector3 tempVec = Vector3.zero;
			tempVec.x = - _criticalPanel.width / 2 * _criticalPanelTransform.localScale.x;
			tempVec.y = _criticalPanel.height * _criticalPanelTransform.localScale.y;
				
				
			_criticalPanelTransform.localPosition = tempVec;
		}		
		
		// Cleared every frame, so a single Show call resets the scale and restarts the animation
		// only once.
		_showUI = false;

        if(_mainCamera != null && _uiCamera != null && _anchor != null) {
            Vector3 pos = _mainCamera.WorldToViewportPoint (_anchor.position);
            pos.z = _depth;
            _transform.position = _uiCamera.ViewportToWorldPoint(pos);
        }
	}
}
