/*
 * Serializable settings for one skill camera move. RunCamera turns the rig offset about the up
 * axis, tilts it about the horizontal axis perpendicular to it, then extends it by _radius, each
 * scaled by percent. It also moves the FOV toward _fieldOfView.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillCamera
{
    public string _cameraName;
    public float _fadeIn;
    public float _last;
    public float _fadeOut;
    public float _horizontalRotation;
    public float _verticalRotation;
    public float _radius;
    public float _fieldOfView;
    public string _shakeEffect;
    public float _shakeTime;

    // Use this for initialization
    void Start()
    {

    }

    public void RunCamera(float percent, ref Camera cam, ref Transform trans)
    {
        Vector3 worldPos = trans.position;
        worldPos = Quaternion.AngleAxis(_horizontalRotation * percent, Vector3.up) * worldPos;
        worldPos = Quaternion.AngleAxis(_verticalRotation * percent, Vector3.Cross(Vector3.up, worldPos.normalized)) * worldPos;
        worldPos = worldPos + worldPos.normalized * (_radius * percent);
        trans.position = worldPos;

        // Lerps from the FOV already set this frame, not from another skill camera.
        cam.fov = Mathf.Lerp(cam.fov, _fieldOfView, percent);
    }

    public void RunCamera(float percent, ref Camera cam, ref Transform trans, SkillCamera lastCam)
    {
        Vector3 worldPos = trans.position;
        // Each parameter is blended linearly from lastCam: percent 0.25 with 90 here and 30 in
        // lastCam gives 0.25·90 + 0.75·30 = 45 degrees.
        worldPos = Quaternion.AngleAxis(_horizontalRotation * percent + lastCam._horizontalRotation * (1 - percent), Vector3.up) * worldPos;
        worldPos = Quaternion.AngleAxis(_verticalRotation * percent + lastCam._verticalRotation * (1 - percent), Vector3.Cross(Vector3.up, worldPos.normalized)) * worldPos;
        worldPos = worldPos + worldPos.normalized * (_radius * percent + lastCam._radius * (1 - percent));
        trans.position = worldPos;

        cam.fov = Mathf.Lerp(lastCam._fieldOfView, _fieldOfView, percent);
    }
}
