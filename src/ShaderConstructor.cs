/*
 * Rewrites a material to match a template: it copies the template's shader and properties and can
 * keep the material's own main or specular texture. EWShaderSet holds one template per
 * EWShaderType, indexed by the enum's integer value. When the array is null it creates three
 * entries named after the enum values without their prefix.
 */
using UnityEngine;

[System.Serializable]
public class MaterialConstructor {
    public string           name;
    public Material         mat;
    public bool             reserveMainTexture; 
    public virtual void UpdateMaterial(Material m)
    {
        Texture mainTex = m.mainTexture;
        m.shader = mat.shader;
        m.CopyPropertiesFromMaterial(mat);
        if (reserveMainTexture)
        {
            m.mainTexture = mainTex;
        }
    }

    public virtual void UpdateMaterialWithSpecular(Material m)
    {
        // The specular texture is read before UpdateMaterial, because copying the template's
        // properties overwrites it; it is read only when the template has that property.
        Texture specTex = null;
        if (mat.HasProperty("_SpecuTex"))
        {
            specTex = m.GetTexture("_SpecuTex");
        }
        
        UpdateMaterial(m);

        // reset specular
        if (specTex != null)
        {
            m.SetTexture("_SpecuTex", specTex);
        }
    }
}

public class EWShaderSet : ScriptableObject {

    public MaterialConstructor[] shaderLib;
    private void OnEnable() {
        if (shaderLib == null) {
            shaderLib = new MaterialConstructor[3];
            for (int i = 0; i < 3; ++i) {
                shaderLib[i] = new MaterialConstructor();
                shaderLib[i].name = ((EWShaderType)i).ToString().Replace("EWShaderType_", string.Empty);
            }
        }
    }
	
    public void UpdateMaterial(Material mat, EWShaderType type) {
        shaderLib[(int)type].UpdateMaterial(mat);
    }

    public void UpdateMaterialWithSpecular(Material mat, EWShaderType type)
    {
        shaderLib[(int)type].UpdateMaterialWithSpecular(mat);
    }
}
