using UnityEngine;

/// <summary>
/// Sets every vertex to one colour taken from the "start" clip's progress, blending in early and
/// out late.
/// </summary>
public class VertColorAnimation : MonoBehaviour
{
    public MeshFilter mesh;
    public Color start;
    public Color play;
    public Color end;
    public float fadeIn;
    public float fadeOut;

    protected Color[] colors;
    protected AnimationState animState;
    protected Animation refAnim;

    // Use this for initialization
    void Start()
    {
        // Reading mesh creates a per-object mesh instance, so other users of the shared mesh keep
        // their colours.
        colors = mesh.mesh.colors;
        animState = null;
        refAnim = gameObject.GetComponent<Animation>();
        if (refAnim != null)
        {
            animState = refAnim["start"];
        }
        // Without an Animation component or a clip named "start" the component disables itself.
        enabled = enabled && (animState != null);
    }

    // Update is called once per frame
    void Update()
    {
        if (refAnim.isPlaying)
        {
            Color final = Color.white;
            // Normalised time, so fadeIn and fadeOut are fractions of clip length, e.g. 0.5 s into
            // a 2 s clip gives 0.25.
            float normalTime = animState.time / animState.length;
            if (normalTime <= fadeIn)
            {
                // The blend runs over the fadeIn span; e.g. fadeIn 0.2 at time 0.1 is half way.
                final = Color.Lerp(start, play, Mathf.InverseLerp(0f, fadeIn, normalTime));
                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = final;
                }
                mesh.mesh.colors = colors;
            }
            else if (normalTime >= fadeOut)
            {
                // Blend runs from fadeOut to the end; e.g. fadeOut 0.8 at time 0.9 uses t = 0.5.
                final = Color.Lerp(play, end, Mathf.InverseLerp(fadeOut, 1f, normalTime));
                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = final;
                }
                mesh.mesh.colors = colors;
            }
        }
    }

    // The mesh copy that Start made is this object's own, so it goes with it.
    void OnDestroy()
    {
        if (colors != null)
            Destroy(mesh.mesh);
    }
}
