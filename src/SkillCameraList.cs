using UnityEngine;

public class SkillCameraList : ScriptableObject
{
	public SkillCamera[] _skillCameraList = new SkillCamera[0];

	/// <summary>
	/// The index of the camera named cameraName, or 0 when there is none.
	/// </summary>
	public int GetIndex(string cameraName)
	{
		for (int i = 0; i < _skillCameraList.Length; i++)
		{
			if (_skillCameraList[i]._cameraName == cameraName)
			{
				return i;
			}
		}
		return 0;
	}
}
