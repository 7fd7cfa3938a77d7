/*
 * Assigns the low texture to the material when the device level is below 2 and the high one
 * otherwise, then clears both fields so UnloadUnusedAssets can free the unused texture.
 */
using UnityEngine;

public class LowEndDeviceTexture : MonoBehaviour 
{
    public Texture _lowEndTexture;
    public Texture _highEndTexture;
    public Material _processMaterial;

    // Use this for initialization
    void Start () 
    {
        if(GameManager.Instance.GetDeviceLevel()<2)
        {
            _processMaterial.mainTexture = _lowEndTexture;
        }
        else
        {
            _processMaterial.mainTexture = _highEndTexture;
        }

        _lowEndTexture = null;
        _highEndTexture = null;

        Resources.UnloadUnusedAssets();
	}
}
