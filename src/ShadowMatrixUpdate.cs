/*
 * Projects geometry onto the horizontal plane at this object's height along a directional light,
 * and passes the result to a shader. Awake takes the light direction from dlight once and fills in
 * the light terms of the matrix. Update refreshes the plane term from the current height,
 * multiplies by projCam's projection and view matrices, and writes the four rows to targetRender's
 * shared material.
 */
using UnityEngine;

public class ShadowMatrixUpdate : MonoBehaviour
{
    public Camera projCam;
    public Transform dlight;
    public Renderer targetRender;

    protected Vector3 lightDir;
    protected static Vector3 planeNormal = Vector3.up;
    protected float dot;
    protected Matrix4x4 shadowMatrix = Matrix4x4.identity;

    private void Awake()
    {
        lightDir = Vector3.forward;

        lightDir = dlight.localToWorldMatrix.MultiplyVector(lightDir);
        lightDir *= -1f;
        Transform tx = gameObject.transform;
        float D = tx.position.y;
        dot = lightDir.x * planeNormal.x + lightDir.y * planeNormal.y + lightDir.z * planeNormal.z;
        UpdateLightInMatrix(lightDir, D, dot);
        UpdateLightInMatrix(lightDir, D, dot);
    }

    void UpdateLightInMatrix(Vector3 lightDir, float D, float dot)
    {
        // Dot times identity minus light times normal: a light straight down gives lightDir
        // (0,1,0) and dot 1, so m11 is 0 and, with m13 = D, every point lands at y = D; a light
        // parallel to the plane gives dot 0 and a w of 0.
        shadowMatrix.m00 = dot - planeNormal.x * lightDir.x;
        shadowMatrix.m01 = -planeNormal.y * lightDir.x;
        shadowMatrix.m02 = -planeNormal.z * lightDir.x;

        shadowMatrix.m10 = -planeNormal.x * lightDir.y;
        shadowMatrix.m11 = dot - planeNormal.y * lightDir.y;
        shadowMatrix.m12 = -planeNormal.z * lightDir.y;


        shadowMatrix.m20 = -planeNormal.x * lightDir.z;
        shadowMatrix.m21 = -planeNormal.y * lightDir.z;
        shadowMatrix.m22 = dot - planeNormal.z * lightDir.z;


        shadowMatrix.m33 = dot;

    }

    void UpdatePlaneInMatrix(Vector3 lightDir, float D, float dot)
    {
        shadowMatrix.m03 = D * lightDir.x;
        shadowMatrix.m13 = D * lightDir.y;
        shadowMatrix.m23 = D * lightDir.z;
    }

    void Update()
    {
        Transform tx = gameObject.transform;
        float D = tx.position.y;
        UpdatePlaneInMatrix(lightDir, D, dot);
        Matrix4x4 mat_shadow_B = projCam.projectionMatrix * projCam.worldToCameraMatrix * shadowMatrix;
        Material mat = targetRender.sharedMaterial;
        mat.SetVector("_ProjectMatrix_l0", mat_shadow_B.GetRow(0));
        mat.SetVector("_ProjectMatrix_l1", mat_shadow_B.GetRow(1));
        mat.SetVector("_ProjectMatrix_l2", mat_shadow_B.GetRow(2));
        mat.SetVector("_ProjectMatrix_l3", mat_shadow_B.GetRow(3));
    }
}
