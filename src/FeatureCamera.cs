/*
 * Holds one camera setup, made of the rig offset from the target, the FOV and the near/far clip
 * planes. It writes that setup into a camera and rig transform, either directly or blended from
 * another setup.
 */
using UnityEngine;

public class FeatureCamera : MonoBehaviour
{
    public UnityEngine.Vector3 Translation;
    public float FieldOfView; //field of view
    public UnityEngine.Vector2 ClipPlanes; // .x == near, .y == far

    public UnityEngine.Transform Target;

    // Use this for initialization
    void Start()
    {

    }

    public void UpdateLocal(float percent, FeatureCamera fromTrans, ref Camera cam, ref Transform targetTrans)
    {
        // percent 0 reproduces fromTrans and 1 reproduces this setup; CameraController steps it
        // from 0 to 1 over a blend.
        targetTrans.position = Vector3.Lerp(fromTrans.Translation, Translation, percent);
        cam.fov             = Mathf.Lerp(fromTrans.FieldOfView, this.FieldOfView, percent);
        cam.nearClipPlane   = Mathf.Lerp(fromTrans.ClipPlanes.x, this.ClipPlanes.x, percent);
        cam.farClipPlane    = Mathf.Lerp(fromTrans.ClipPlanes.y, this.ClipPlanes.y, percent);
    }

    public void UpdateLocal(ref Camera cam, ref Transform targetTrans)
    {
        targetTrans.position = this.Translation;
        cam.fov = this.FieldOfView;
        cam.nearClipPlane = this.ClipPlanes.x;
        cam.farClipPlane = this.ClipPlanes.y;
    }
}
