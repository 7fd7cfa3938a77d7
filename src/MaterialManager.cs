/*
 * Keeps the materials of registered GameObjects, swaps their shaders on request and ticks
 * parameter animations each frame. RegisterMaterial stores a MaterialGroup per object, optionally
 * a flattened copy of its materials, and a ShadowRenderer whose materials it restyles. SetMaterial
 * applies an EWShaderSet chosen by slot and group to each material in a slot. Animations tagged
 * through AddAnimation are dropped by key, or by Update once they finish. Awake creates the
 * collections that all of these use.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialManager : MonoBehaviour
{
    public EWShaderSet[] _shaderSets;

    public Material _shadowMaterial;

    static MaterialManager _instance = null;
    /// <summary>
    /// Only searches the scene; unlike FlurryManager it creates nothing, so it returns null when no
    /// MaterialManager exists.
    /// </summary>
    public static MaterialManager Instance
    {
        get
        {
            if (_instance == null || !_instance)
            {
                _instance = FindObjectOfType(typeof(MaterialManager)) as MaterialManager;
            }

            return _instance;
        }
    }

    public class MaterialGroup
    { 
        /// <summary>
        /// Four slots indexed by MaterialType; SetMaterial and the flattening in RegisterMaterial
        /// both skip a null slot.
        /// </summary>
        public Material[][] mats;
        public int grp;
        public MaterialGroup()
        {
            mats = new Material[4][];
            for (int i = 0; i < 4; ++i)
            {
                mats[i] = null;
            }
        }
    }

    Dictionary<GameObject, MaterialGroup> _registeredMats;
    Dictionary<GameObject, Material[]> _topologicMats;
    Dictionary<GameObject, ShadowRenderer> _shadowRenderers;

    List<ParameterAnimation> _activedParameterList;

    void OnDestroy()
    {
        _instance = null;
    }

    public bool IsRegistered(GameObject key)
    {
        return _registeredMats.ContainsKey(key);
    }

    // Use this for initialization
    void Awake()
    {
        _registeredMats = new Dictionary<GameObject, MaterialGroup>();
        _topologicMats = new Dictionary<GameObject, Material[]>();
        _shadowRenderers = new Dictionary<GameObject, ShadowRenderer>();

        _activedParameterList = new List<ParameterAnimation>();
    }

    public ShadowRenderer GetShadowRenderer(GameObject key)
    {
        if (!_shadowRenderers.ContainsKey(key))
            return null;
        return _shadowRenderers[key];
    }

    public void RegisterMaterial(MaterialGroup mats, GameObject key, MaterialGroupType gtype, bool pregenerateAttackEffect, ShadowRenderer shadowRenderer)
    {
        // Registering a key again replaces its group and, when pregenerateAttackEffect is set, its
        // flattened list.
        _registeredMats[key] = mats;
        mats.grp = (int)gtype;
        if (mats != null && pregenerateAttackEffect)
        {
            // Two passes: the first counts materials across non-null slots, the second copies them
            // in slot order, e.g. slots of 3, none, 2 and 0 materials give one array of 5.
            int Total = 0;
            foreach (Material[] ma in mats.mats)
            {
                if (ma != null)
                    Total += ma.Length;
            }
            Material[] list = new Material[Total];
            Total = 0;
            foreach (Material[] ma in mats.mats)
            {
                if (ma != null)
                {
                    foreach (Material m in ma)
                    {
                        list[Total] = m;
                        ++Total;
                    }
                }
            }

            _topologicMats[key] = list;
        }

        if (shadowRenderer != null)
        {
            _shadowRenderers[key] = shadowRenderer;
            // Each shadow material takes the shader and all properties of _shadowMaterial, so
            // anything set on it before registration is overwritten.
            foreach (Material m in shadowRenderer.mats)
            {
                m.shader = _shadowMaterial.shader;
                m.CopyPropertiesFromMaterial(_shadowMaterial);
            }
        }
    }

    public void SetMaterial(GameObject key, EWShaderType shaderType)
    {
        // The Dictionary indexer throws KeyNotFoundException for an unregistered key; IsRegistered
        // can be checked first.
        MaterialGroup m = _registeredMats[key];
        for (int i = 0; i < 4; i++)
        {
            SetMaterial(m, (MaterialType)i, shaderType);
        }
    }

    public Material[] GetTopoMaterial(GameObject key)
    {
        if (_topologicMats.ContainsKey(key))
            return _topologicMats[key];
        return null;
    }

    public void AddAnimation(ParameterAnimation anim, GameObject key)
    {
        _activedParameterList.Add(anim);
        // The key links the animation to its object so RemoveAnimation can find it, and the
        // animation starts ticking from the next Update.
        anim.key = key;
    }

    public void SetMaterial(GameObject key, MaterialType matType, EWShaderType shaderType)
    {
        MaterialGroup m = _registeredMats[key];
        SetMaterial(m, matType, shaderType);
    }

    void SetMaterial(MaterialGroup matGroup, MaterialType matType, EWShaderType shaderType)
    {
        if (matGroup.mats[(int)matType] != null)
        {
            // Shader sets are laid out four per group, so the index is slot plus four times grp,
            // e.g. slot 2 of group 1 uses _shaderSets[6].
            EWShaderSet set = _shaderSets[((int)matType) + 4 * matGroup.grp];

            // Transparent armor goes through the specular variant, and every other slot uses
            // UpdateMaterial.
            if (matType == MaterialType.MaterialType_Armor_Transparent)
            {
                foreach (Material mat in matGroup.mats[(int)matType])
                {
                    set.UpdateMaterialWithSpecular(mat, shaderType);
                }
            }
            else
            {
                foreach (Material mat in matGroup.mats[(int)matType])
                {
                    set.UpdateMaterial(mat, shaderType);
                }
            }
        }

    }

    void RemoveAnimation(GameObject key)
    {
        int Count = _activedParameterList.Count;
        // Walking backwards keeps the indices valid while RemoveAt shifts later entries down.
        for (int i = Count - 1; i >= 0; --i)
        {
            if (_activedParameterList[i].key == key)
            {
                _activedParameterList.RemoveAt(i);
            }
        }
    }

    public void InactiveMaterial(GameObject key)
    {
        RemoveAnimation(key);
    }

    public void UnregisterMaterial(GameObject key)
    {
        RemoveAnimation(key);
        _registeredMats.Remove(key);
        _topologicMats.Remove(key);
    }

    public void Clear()
    {
        _activedParameterList.Clear();
        _registeredMats.Clear();
        _topologicMats.Clear();
    }
    // Update is called once per frame
    void Update()
    {
        int Count = _activedParameterList.Count;
        // Walks backwards for the same reason; an animation whose Update returns true is removed
        // in the frame it finishes.
        for (int i = Count - 1; i >= 0; --i)
        {
            ParameterAnimation p = _activedParameterList[i];

            if (p.UpdateInternal(Time.deltaTime))
            {
                _activedParameterList.RemoveAt(i);
            }
        }

    }
}
