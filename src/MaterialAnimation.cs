/*
 * Gathers an actor's renderer materials into numbered slots and registers them with a
 * MaterialManager under the actor's object. It then attaches small per-frame animations that drive
 * shader parameters on those materials. RegisterActor builds the group and an optional
 * ShadowRenderer. EnableActor and the single-effect helpers look the materials up again by the
 * same key and do nothing when GetTopoMaterial returns null. Each ParameterAnimation's Update
 * returns true once its time has run out; the light and shadow animations always return false.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialAnimUtil {

    #region Enable/Disable

    /// <summary>
    /// Returns at once for an object that is already registered, so the materials are collected
    /// only once. renderer.materials hands back per-renderer instances, which is why the name
    /// checks below look for the " (Instance)" suffix.
    /// </summary>
    public static void RegisterActor(MaterialManager manager, ActionController ac) {

        if (manager.IsRegistered(ac.thisObject)) {
            return;
        }

        bool bHighShadow = GameManager.Instance.GetShadowLevel() > 0;

        List<Material> shadowMat = new List<Material>();
        int lodLowLayer = LayerMask.NameToLayer("LOD_low");
        MaterialManager.MaterialGroup group = new MaterialManager.MaterialGroup();
        // Slot 0 holds body materials, slot 1 equipment, slot 3 "_linen" materials, and the
        // MaterialType_Armor_Transparent slot equipment "_alpha" materials. Slots that stay empty
        // leave group.mats[i] unassigned.
        List<Material>[] subMatList = new List<Material>[4];
        for (int i = 0; i < 4; ++i ) {
            subMatList[i] = new List<Material>();
        }
        foreach (IObjectEW part in ac.AllEquipments) {
            if (part != null && part._bodyRenders != null) {
                foreach (Renderer renderer in part._bodyRenders)
                {
                    Material[] mats = renderer.materials;
                    foreach (Material m in mats) {
                        // The layer test comes before the name tests, so when shadows are on,
                        // every material on an LOD_low renderer becomes a shadow material even if
                        // it is linen. With shadow level 0, LOD_low renderers are sorted like any
                        // other.
                        if (bHighShadow && renderer.gameObject.layer == lodLowLayer) {
                            shadowMat.Add(m);
                            continue;
                        }

                        if (m.name.EndsWith("_linen (Instance)")) {
                            subMatList[3].Add(m);
                            continue;
                        }
                        if (m.name.EndsWith("_alpha (Instance)")) {
                            subMatList[(int)MaterialType.MaterialType_Armor_Transparent].Add(m);
                            continue;
                        }

                        subMatList[1].Add(m);
                    }
                }
            }
        }

        // Body renderers skip the "_alpha" test, so body materials only ever land in slot 0, slot
        // 3 or the shadow list.
        if (ac._bodyRenders != null)
        {
            foreach (Renderer renderer in ac._bodyRenders)
            {
                Material[] mats = renderer.materials;
                foreach (Material m in mats) {
                    if (bHighShadow && renderer.gameObject.layer == lodLowLayer) {
                        shadowMat.Add(m);
                        continue;
                    }

                    if (m.name.EndsWith("_linen (Instance)")) {
                        subMatList[3].Add(m);
                        continue;
                    }

                    subMatList[0].Add(m);
                }
            }
        }

        for (int i = 0; i < subMatList.Length; ++i) {
            if (subMatList[i].Count > 0) {
                group.mats[i] = subMatList[i].ToArray();
            }
        }

        // A ShadowRenderer is built only when a child named "shadow" exists and at least one
        // shadow material was found; otherwise null is registered.
        Transform shadowPlane = ac.gameObject.transform.Find("shadow");
        ShadowRenderer shadowRenderer = null;
        if (shadowPlane != null && shadowMat.Count > 0) {
             shadowRenderer = new ShadowRenderer();
             shadowRenderer.mats = shadowMat.ToArray();
             shadowRenderer.plane = shadowPlane;
        }

		// The player's own actor is checked first, so it registers as Hero even if IsElite is also
		// set.
		if( ac.IsPlayerSelf )
		{
        	manager.RegisterMaterial(group, ac.thisObject, MaterialGroupType.MaterialGroupType_Hero, true, shadowRenderer);
		}
		else if( ac.IsElite )
		{
        	manager.RegisterMaterial(group, ac.thisObject, MaterialGroupType.MaterialGroupType_Elite, true, shadowRenderer);
		}
		else
		{
			manager.RegisterMaterial(group, ac.thisObject, MaterialGroupType.MaterialGroupType_Monster, true, shadowRenderer);
		}
    }
    
    /// <summary>
    /// Sets the default shader, then optionally adds a point-light colour animation and a
    /// directional shadow projection for the same key.
    /// </summary>
    public static void EnableActor(MaterialManager manager, GameObject key, Transform lightPos, SceneSettings lightInfo)
    {
        manager.SetMaterial(key, EWShaderType.EWShaderType_Default);

        // Generic point light
        if (lightInfo != null && lightInfo._lightEnable && lightPos != null) {
            Material[] targetMats = manager.GetTopoMaterial(key);
            if (targetMats != null) {
                PointLightAnimation pla = new PointLightAnimation();
                pla._light = lightPos;
                pla._self = key.transform;
                pla._startCol = lightInfo._startColor;
                pla._endCol = lightInfo._endColor;
                pla._range = lightInfo.radius;
                pla._mats = targetMats;
                manager.AddAnimation(pla, key);
            }
        }

        // Shadow projection
        if (GameManager.Instance.GetShadowLevel() > 0 && lightInfo != null && lightInfo._lightSource != null) {
            ShadowRenderer sr = manager.GetShadowRenderer(key);
            if (sr != null)
            {
                // point light doesn't support shadow atm
				if( lightInfo._isPointLightSource )
				{
					// This is the last step of the method, so returning here only skips the shadow
					// projection; the point light added above stays.
					return;
				}
				
                DirectionalShadowProjectAnimation dpa = new DirectionalShadowProjectAnimation();
                dpa._shadowRenderer = sr;
                // The negated forward vector points from the scene toward the light, which is the
                // direction the projection matrix expects.
                dpa._lightDir = -lightInfo._lightSource.forward;
                DirectionalShadowProjectAnimation.GenerateShadowMatrix(dpa);
                dpa._projectCamera = lightInfo._projectCamera;
                manager.AddAnimation(dpa, key);
            }
        }
    }

    public static void EnableHero(MaterialManager manager, GameObject key, SceneSettings lightInfo) {
        // Passing a null light position means heroes never get the point-light animation, only the
        // default shader and the shadow.
        EnableActor(manager, key, null, lightInfo);
    }

    public static void EnableActorWithRimLight(MaterialManager manager, GameObject key, Transform lightPos, SceneSettings lightInfo, Color rimColor)
    {
        EnableActor(manager, key, lightPos, lightInfo);

        // The rim colour is written once to each material and is not animated.
        Material[] targetMats = manager.GetTopoMaterial(key);
        if (targetMats != null)
        {
            foreach (Material m in targetMats)
            {
                m.SetColor("_RimLightColor", rimColor);
            }
        }
    }

    public static void DisableActor(MaterialManager manager, GameObject key) {
        manager.InactiveMaterial(key);
    }

    #endregion

    #region Single effect

    /// <summary>
    /// The animation writes flashColor to _AttackColor every frame until lastTime has passed, then
    /// writes black once and finishes.
    /// </summary>
    public static void FlashActor(MaterialManager manager, GameObject key, Color flashColor, float lastTime) {
        Material[] targetMats = manager.GetTopoMaterial(key);
        if (targetMats != null) {
            AttackEffectAnimation anim = new AttackEffectAnimation();
            anim._duration = lastTime;
            anim._color = flashColor;
            anim.Reset();
            anim._mats = targetMats;
            manager.AddAnimation(anim, key);
        }
    }

    /// <summary>
    /// Example: delayTime 1 and animTime 2 give _duration 3 and _startWeight 1.5, so _Timeline runs
    /// from 1.5 down to -1 over 3 seconds. With delayTime 0 it runs from 1 to -1 over animTime.
    /// </summary>
    public static void FadeoutEffect(MaterialManager manager, GameObject key, float delayTime, float animTime) {
        Material[] targetMats = manager.GetTopoMaterial(key);
        if (targetMats != null) {
            FadeoutAnimation anim = new FadeoutAnimation();
            anim._duration = delayTime + animTime;
            anim._startWeight = anim._duration / animTime;
            anim._mats = targetMats;
            anim.Reset();
            manager.AddAnimation(anim, key);
        }
    }

    /// <summary>
    /// Mirrors FadeoutEffect with a negated start weight. Example: delayTime 1 and animTime 2 give
    /// _Timeline running from -1.5 up to 1 over 3 seconds.
    /// </summary>
    public static void FadeinEffect(MaterialManager manager, GameObject key, float delayTime, float animTime)
    {
        Material[] targetMats = manager.GetTopoMaterial(key);
        if (targetMats != null)
        {
            FadeinAnimation anim = new FadeinAnimation();
            anim._duration = animTime + delayTime;
            anim._startWeight = -anim._duration / animTime;
            anim._mats = targetMats;
            anim.Reset();
            manager.AddAnimation(anim, key);
        }
    }

    #endregion

}

class AttackEffectAnimation : ParameterAnimation {
    public float            _duration;
    public Material[]       _mats;
    public Color            _color;

    public override bool Update() {
        // Once the time is used up, _AttackColor is reset to black so the flash leaves no tint
        // behind.
        if (_timer >= _duration) {

            _color = Color.black;
            foreach (Material m in _mats) {
                m.SetColor("_AttackColor", _color);
            }
            return true;
        }

        foreach (Material m in _mats) {
            m.SetColor("_AttackColor", _color);
        }

        return false;
    }
}

class FadeoutAnimation : ParameterAnimation {
    public float            _duration;
    public float            _startWeight;
    public Material[]       _mats;
    public override bool Update() {
        foreach (Material m in _mats) {
            // Mathf.Lerp clamps its third argument to [0, 1], and the write happens before the
            // finish check, so the final frame sets exactly -1.
            m.SetFloat("_Timeline", Mathf.Lerp(_startWeight, -1f, _timer / _duration) );
        }
        if(_timer >= _duration)
            return true;
        return false;
    }
}

class FadeinAnimation : ParameterAnimation
{
    public float _duration;
    public float _startWeight;
    public Material[] _mats;
    public override bool Update()
    {
        foreach (Material m in _mats)
        {
            m.SetFloat("_Timeline", Mathf.Lerp(_startWeight, 1.0f, _timer / _duration));
        }
        return _timer >= _duration;
    }
}

/// <summary>
/// Tints the materials by distance to a light each frame. Example: with _range 10 and a distance of
/// 5, w is 0.5 and the colour is halfway from _startCol to _endCol; at 10 or beyond it is _endCol.
/// </summary>
class PointLightAnimation : ParameterAnimation {
    public Transform        _light;
    public Transform        _self;
    public Material[]       _mats;
    public Color            _startCol;
    public Color            _endCol;
    public float            _range;
    public override bool Update() {
        float dis = Vector3.Distance(_light.position, _self.position);
        float w = Mathf.Clamp( dis / _range, 0f, 1f );
        Color lerpColor = Color.Lerp(_startCol, _endCol, w);
        foreach (Material m in _mats) {
            m.SetColor("_MainColor", lerpColor);
        }
        return false;
    }
}

class DirectionalShadowProjectAnimation : ParameterAnimation {
    public ShadowRenderer   _shadowRenderer;
    public Vector3          _lightDir;
    public Camera           _projectCamera;

    Matrix4x4   _shadowMatrix;

    /// <summary>
    /// Builds the planar-shadow matrix (n·L)·I − L·nᵀ for the up-facing plane, with the light as a
    /// direction (w = 0). It must run before the first Update, because Update fills in only the
    /// translation column.
    /// </summary>
    public static void GenerateShadowMatrix(DirectionalShadowProjectAnimation anim) {
        anim._shadowMatrix = Matrix4x4.identity;

        Vector3 n = Vector3.up;
        float dot = Vector3.Dot(n, anim._lightDir);
        anim._shadowMatrix.m00 = dot - n.x * anim._lightDir.x;
        anim._shadowMatrix.m01 = 0 - n.y * anim._lightDir.x;
        anim._shadowMatrix.m02 = 0 - n.z * anim._lightDir.x;
        anim._shadowMatrix.m10 = 0 - n.x * anim._lightDir.y;
        anim._shadowMatrix.m11 = dot - n.y * anim._lightDir.y;
        anim._shadowMatrix.m12 = 0 - n.z * anim._lightDir.y;
        anim._shadowMatrix.m20 = 0 - n.x * anim._lightDir.z;
        anim._shadowMatrix.m21 = 0 - n.y * anim._lightDir.z;
        anim._shadowMatrix.m22 = dot - n.z * anim._lightDir.z;
        anim._shadowMatrix.m33 = dot;
    }

    public override bool Update() {
        // The plane is y = h, written as n·x + d = 0 with d = −h. Example: a shadow plane at y =
        // 0.5 gives dis = −0.5 and m13 = 0.5·L.y. Recomputing this every frame lets the shadow
        // follow the plane's height.
        float dis = -_shadowRenderer.plane.position.y;
        _shadowMatrix.m03 = 0 - dis * _lightDir.x;
        _shadowMatrix.m13 = 0 - dis * _lightDir.y;
        _shadowMatrix.m23 = 0 - dis * _lightDir.z;
        foreach (Material m in _shadowRenderer.mats) {
            // The matrix is uploaded as four row vectors, one per shader property.
            m.SetVector("_ProjectMatrix_l0", _shadowMatrix.GetRow(0));
            m.SetVector("_ProjectMatrix_l1", _shadowMatrix.GetRow(1));
            m.SetVector("_ProjectMatrix_l2", _shadowMatrix.GetRow(2));
            m.SetVector("_ProjectMatrix_l3", _shadowMatrix.GetRow(3));
        }

        return false;
    }
}

/// <summary>
/// Pairs the materials from LOD_low renderers with the "shadow" plane, whose height sets where the
/// shadow is projected.
/// </summary>
public class ShadowRenderer  
{
    public Material[]       mats;
    public Transform        plane;
}
