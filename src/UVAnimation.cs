/*
 * Scrolls and stretches a material's main texture every frame at fixed per-second rates, and
 * restores the offset and scale recorded in Start when Reset runs or the component is destroyed.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour
{
    public Vector2 OffsetPerSec;
    public Vector2 TileStepPerSec;
    public Material material;
    /// <summary>
    /// Holds the recorded scale in x and y and the recorded offset in z and w.
    /// </summary>
    private Vector4 originOffsetTiling;

    // Use this for initialization
    void Start()
    {
        if ((material != null) && (material.mainTexture != null))
        {
            originOffsetTiling.z = material.mainTextureOffset.x;
            originOffsetTiling.w = material.mainTextureOffset.y;

            originOffsetTiling.x = material.mainTextureScale.x;
            originOffsetTiling.y = material.mainTextureScale.y;
        }

        // Disabling here keeps Update from running without a material and texture.
        this.enabled = material && material.mainTexture;
    }

    // Update is called once per frame
    void Update()
    {
        // Rates are scaled by frame time, e.g. an OffsetPerSec x of 0.5 moves the offset 0.5 per
        // second at any frame rate.
        Vector2 uv = material.mainTextureOffset + OffsetPerSec * Time.deltaTime;
        material.mainTextureOffset = uv;

        uv = material.mainTextureScale + TileStepPerSec * Time.deltaTime;
        material.mainTextureScale = uv;
    }

    void Reset()
    {
        if ((material != null) && (material.mainTexture != null))
        {
            Vector2 uv;
            uv.x = originOffsetTiling.z;
            uv.y = originOffsetTiling.w;
            material.mainTextureOffset = uv;

            uv.x = originOffsetTiling.x;
            uv.y = originOffsetTiling.y;
            material.mainTextureScale = uv;
        }
    }

    void OnDestroy()
    {
        Reset();
    }
}
