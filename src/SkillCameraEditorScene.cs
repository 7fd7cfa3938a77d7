/*
 * Previews one skill camera by name in an editor scene. On the first Update where the controller
 * and its list exist, it runs that camera once.
 */
using UnityEngine;

public class SkillCameraEditorScene : MonoBehaviour
{
    public CameraController Controller;
    public string PrevewSkill;

    protected bool isStarted;

    // Use this for initialization
    void Start()
    {
        isStarted = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isStarted &&
            Controller != null &&
            Controller.skillCamera != null &&
            Controller.skillCamera._skillCameraList != null)
        {
            int index = Controller.skillCamera.GetIndex(PrevewSkill);
            Controller.PreviewSkillCamera(index);
            isStarted = true;
        }
    }
}
