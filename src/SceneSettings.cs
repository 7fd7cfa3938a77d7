/*
 * Applies this scene's skybox, fog and background music when it wakes, and publishes itself
 * through the static g_lightInfo until it is destroyed. BindLightingData is called from outside
 * once the combat player exists. It sizes the projection camera by shadow level, points every
 * OctMap at the player's "Terrain Light" node, and aims the FeatureCamera at the player's
 * CameraTarget node. The two player-based steps do nothing when CombatController or its player is
 * missing.
 */
using UnityEngine;

[AddComponentMenu("Scene/SceneSettings")]
public class SceneSettings : MonoBehaviour {
	public Material _skyBox = null;

	public bool _lightEnable = false;
	public Color _startColor;
	public Color _endColor;

	public float radius;
	public bool _isPointLightSource;
	public Transform _lightSource = null;
	
	public Transform _projectCamNode = null;
	public Camera _projectCamera = null;
	public RenderTexture _projectTexture_high = null;
	public RenderTexture _projectTextuer_low = null;
	
	public string _bgMusicName;

	public static SceneSettings g_lightInfo = null;

	void Awake()
	{
		RenderSettings.skybox = _skyBox;
		// Device levels 0 to 2 always run without fog, whatever the scene sets.
		if (GameManager.Instance.GetDeviceLevel() <= 2)
		{
			RenderSettings.fog = false;
		}

		g_lightInfo = this;
		if (SoundManager.Instance != null && _bgMusicName != null && _bgMusicName != string.Empty)
		{
			SoundManager.Instance.PlayBGM(_bgMusicName, 0.7f);
		}
	}
	void OnDestroy()
	{
		// Clears the static only if it still points here, so a newer instance stays registered.
		if (this == g_lightInfo) g_lightInfo = null;
	}
	public void BindLightingData()
	{
		BindPrerenderCamera();
		BindSpotLightPosition();
		BindCameraTarget();

	}

	void BindSpotLightPosition()
	{
		CombatController controller = CombatController.Instance;
		if (controller != null)
		{
			GameObject player = controller.Player;
			if (player != null)
			{
				Transform lightNode = player.transform.Find("Terrain Light"); 
				if (lightNode != null)
				{
					int level = GameManager.Instance.GetDeviceLevel();
					// Level 0 or 1 enables only the map named "alignedquad", higher levels only
					// "sytlebox"; every map gets the target.
					string maptype = level <= 1 ? "alignedquad" : "sytlebox";

					OctMap[] pmaps = FindObjectsOfType(typeof(OctMap)) as OctMap[];
					foreach (OctMap map in pmaps)
					{
						map.enabled = maptype == map.name;
						map.Target = lightNode;
					}
				}
			}
		}
	}

	void BindCameraTarget()
	{
		CombatController controller = CombatController.Instance;
		if (controller != null)
		{
			GameObject player = controller.Player;
			if (player != null)
			{
				Transform target = Utils.GetNode("CameraTarget",player).transform;
				CameraController cam = CameraController.Inst();
				if (target != null && cam != null && target != player) 
				{
					cam.gameObject.GetComponent<FeatureCamera>().Target = target;
				}
				
			}
		}
	}

	void BindPrerenderCamera()
	{
		int level = GameManager.Instance.GetShadowLevel();
		// Shadow level 0 disables the camera, level 1 renders to the low texture, and level 2 or
		// more doubles orthographicSize (e.g. 5 to 10) and renders to the high texture.
		_projectCamera.enabled = level > 0;
		if (level > 1)
		{
			float oth = _projectCamera.orthographicSize;
			_projectCamera.orthographicSize = oth * 2;
		}
		if (level > 0)
		{
			_projectCamera.targetTexture = level > 1 ? _projectTexture_high : _projectTextuer_low;
		}
	}

}
