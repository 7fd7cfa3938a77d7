/*
 * Drives the rig carrying the game camera once per LateUpdate. A FeatureCamera supplies the offset
 * from its target, the FOV and the clip planes, and SetFeatureCamera blends over time from the
 * previous one. An optional SkillCamera then orbits and pushes that offset through fade-in, hold
 * and fade-out phases, while ShakeCamera plays shake clips on the camera's animation. Finally the
 * rig is aimed so it faces the target. Start must run before any other member is used.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	protected Camera _coreCamera;
	
	protected string _callbackname = string.Empty;
    protected FeatureCamera _currentCamera;
    /// <summary>
    /// Non-null only while a blend toward _currentCamera is running.
    /// </summary>
    protected FeatureCamera _oldCamera;
    public FeatureCamera DefaultCamera;
    protected float _timer;
    protected float _duration;
    protected GameObject _callbackTarget;

    protected SkillCamera _skillCamera;
    protected float _skillTime;
    /// <summary>
    /// The source the fade-in blends from: the skill camera being replaced, or _defaultSkillCamera.
    /// </summary>
    protected SkillCamera _lastSkillCamera;
    protected SkillCamera _defaultSkillCamera;

    public SkillCameraList skillCamera;
    public ShakeData shakeData;

    protected ShakeCamera _shakeCamera;

    protected float _fovFactor;

    protected Animation _preserveEffect;
    
    // Singleton Design Pattern
    protected static CameraController _instance = null;
    public static CameraController Inst()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(CameraController)) as CameraController;
        }
        return _instance;
    }

	void OnDestroy()
	{
		_instance = null;
	}
	
    // Member Properities
    public Camera MainCamera
    {
        get { return _coreCamera; }
    }

    public void StartPreserveEffect()
    {
        _preserveEffect.Play("shake3_loop");
    }

    public void StopPreserveEffect()
    {
        _preserveEffect.Stop();
    }

    // Member Methods
	void Start () 
	{
        _preserveEffect = gameObject.transform.FindChild("cameraeffect").gameObject.GetComponent<Animation>();

        _coreCamera = GetComponentInChildren<Camera>();

        _timer = 0;
        _duration = 1000f;

        _shakeCamera = new ShakeCamera();
        _shakeCamera.SetAnim(_coreCamera.gameObject.animation, _coreCamera.gameObject.animation.clip.name);
        _currentCamera = DefaultCamera;
        _oldCamera = null;

        _fovFactor = GameManager.Instance.GetFovFactor();

        if (RenderSettings.skybox != null)
        {
            _coreCamera.clearFlags = CameraClearFlags.Skybox;
        }
        else
        {
            _coreCamera.clearFlags = CameraClearFlags.Color;
            _coreCamera.backgroundColor = RenderSettings.fogColor;
        }

        int deviceLevel = GameManager.Instance.GetDeviceLevel();
        int lodLowLayer = LayerMask.NameToLayer("LOD_low");
        int lodHighLayer = LayerMask.NameToLayer("LOD_high");
        // Both LOD layers are cleared, then exactly one is re-enabled: device level 2 or lower
        // renders LOD_low, and 3 or higher renders LOD_high.
        _coreCamera.cullingMask &= ~(1 << lodLowLayer | 1 << lodHighLayer);
        if (deviceLevel <= 2)
        {
            _coreCamera.cullingMask |= 1 << lodLowLayer;
        }
        else
        {
            _coreCamera.cullingMask |= 1 << lodHighLayer;
        }

        // An all-zero skill camera at the default FOV, so the first skill camera fades in from no
        // rotation or radius.
        _defaultSkillCamera = new SkillCamera();
        _defaultSkillCamera._cameraName = "last skill camera";
        _defaultSkillCamera._fadeIn = 0;
        _defaultSkillCamera._last = 0;
        _defaultSkillCamera._fadeOut = 0;
        _defaultSkillCamera._horizontalRotation = 0;
        _defaultSkillCamera._verticalRotation = 0;
        _defaultSkillCamera._radius = 0;
        _defaultSkillCamera._fieldOfView = DefaultCamera.FieldOfView;
        _defaultSkillCamera._shakeEffect = string.Empty;
        _defaultSkillCamera._shakeTime = 0;
	}
	
    void LateUpdate()
    {
        if (_currentCamera != null && _currentCamera.Target != null)
        {
            UpdateInternal(Time.deltaTime);
        }

        _shakeCamera.Update(Time.deltaTime);
	}
    
    private void UpdateInternal(float deltaTime)
    {
        Vector3 worldPos = _currentCamera.Target.position;
        Transform targetTrans = transform;
        if (_oldCamera == null)
        {
            _currentCamera.UpdateLocal(ref _coreCamera, ref targetTrans);
        }
        else
        {
            _timer += deltaTime;
            // Example: a duration of 0.5 with 0.25 s elapsed gives 0.5; a zero duration yields 1
            // on the first frame with elapsed time.
            float percent = Mathf.Min(_timer / _duration, 1.0f);

            _currentCamera.UpdateLocal(percent, _oldCamera, ref _coreCamera, ref targetTrans);
            
            worldPos = Vector3.Lerp(_oldCamera.Target.position, worldPos, percent);

            if (percent >= 1.0f)
            {
                // Clearing _oldCamera ends the blend, so the callback is sent once per blend.
                _oldCamera = null;
                if (_callbackTarget != null)
                {
                    _callbackTarget.SendMessage(_callbackname);
                }
            }
        }

        if (_skillCamera != null)
        {
            _skillTime += deltaTime;
            // While lastTime is 0 or less, the camera fades in from _lastSkillCamera and then
            // holds at percent 1; afterwards percent falls back to 0 over _fadeOut. Example with
            // fadeIn 0.2, last 1 and fadeOut 0.3: percent is 0.5 at 0.1 s, 1 at 0.8 s and 0.5 at
            // 1.35 s; from 1.5 s the skill camera is dropped and the shake stopped.
            float lastTime = _skillTime - _skillCamera._fadeIn - _skillCamera._last;
            if (lastTime <= 0)
            {
                float percent = Mathf.Min(_skillTime / _skillCamera._fadeIn, 1.0f);
                _skillCamera.RunCamera(percent, ref _coreCamera, ref targetTrans, _lastSkillCamera);
            }
            else
            {
                float percent = 1.0f - Mathf.Min(lastTime / _skillCamera._fadeOut, 1.0f);
                _skillCamera.RunCamera(percent, ref _coreCamera, ref targetTrans);
                if (lastTime >= _skillCamera._fadeOut)
                {
                    _skillCamera = null;
                    _shakeCamera.StopShake();
                }
            }
        }

        // targetTrans holds only the offset at this point. Looking at the origin and then adding
        // the target's position leaves the rig aimed at the target.
        targetTrans.LookAt(Vector3.zero);
        targetTrans.position += worldPos;

        // Does not compound, because UpdateLocal rewrites fov every frame before this multiply.
        _coreCamera.fov *= _fovFactor;

        if (SceneSettings.g_lightInfo._projectCamera.enabled)
        {
            SceneSettings.g_lightInfo._projectCamNode.position = worldPos;
        }
    }

    public void SetSkillCamera(SkillCamera camera)
    {
        // Interrupting a running skill camera makes the new one fade in from it instead of from
        // the default.
        _lastSkillCamera = _skillCamera == null ? _defaultSkillCamera : _skillCamera;
        _skillCamera = camera;
        _skillTime = 0;
    }

    public void SetCameraAnimation(int index)
    {
        SkillCamera sc = skillCamera._skillCameraList[index];
        _shakeCamera.StopShake();
        // A negative _fadeIn means shake only; the current skill camera keeps running.
        if (sc._fadeIn >= 0)
        {
            SetSkillCamera(sc);
        }

        if (sc._shakeEffect != String.Empty)
        {
            _shakeCamera.Shake(sc._shakeEffect, sc._shakeTime, 1);
        }
    }

    public void SetCameraAnimationByName(string cameraName)
    {
        int index = 0;
        bool found = false;
        // The first entry with a matching name wins; no match only logs an error.
        for (int i = 0; i < skillCamera._skillCameraList.Length; i++)
        {
            if (skillCamera._skillCameraList[i]._cameraName == cameraName)
            {
                index = i;
                found = true;
                break;
            }
        }
        if (found)
        {
            SetCameraAnimation(index);
        }
        else
        {
            Debug.LogError("Skill camera [" + cameraName + "] is not exist!");
        }
    }

    public void FinishCameraAnimation()
    {
        if (_skillCamera != null)
        {
            // Skips to the start of the fade-out, so the camera eases back instead of cutting.
            _skillTime = _skillCamera._fadeIn + _skillCamera._last;
        }
        _shakeCamera.StopShake();
    }

    public void SetFeatureCamera(FeatureCamera camera, float duration, GameObject target, string CALLBACK)
    {
        _oldCamera = _currentCamera;
        // null selects DefaultCamera; the camera being replaced becomes the blend source even when
        // it is the same one.
        _currentCamera = (camera == null) ? DefaultCamera : camera;
        _duration = duration;
        _timer = 0;
        _callbackTarget = target;
        _callbackname = CALLBACK;
    }

    public void PreviewSkillCamera(int index)
    {
        SetCameraAnimation(index);
    }

    public void PreviewUpdate(float deltaTime)
    {
        // Unlike LateUpdate, this runs without checking for a current camera target.
        UpdateInternal(deltaTime);
    }
}
