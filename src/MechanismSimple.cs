/*
 * Runs a door: the lighting model shows at first, and OnDoorActive swaps to the normal model and
 * starts the opening sequence. Opening stops the wave timer, disables the door mesh collider,
 * shows a door arrow, then plays sound, animation and a message before resetting the feature
 * camera. OnDoorClose restores the collider and removes the arrow.
 */
using UnityEngine;
using System.Collections;

public class MechanismSimple : MonoBehaviour
{
	public Animation anim;
	public Animation animDoorVortex;
	
	public float cameraInterval;
	
	public GameObject _lightingEnabledModel;
	public GameObject _normalModel;
	
	private void Start ()
	{
		if( _lightingEnabledModel )
		{
			_lightingEnabledModel.SetActiveRecursively(true);
			_normalModel.SetActiveRecursively(false);
		}
	}

	private void Update ()
	{

	}
	
	private void OnDoorActive()
	{
		if( _lightingEnabledModel )
		{
			_lightingEnabledModel.SetActiveRecursively(false);
			_normalModel.SetActiveRecursively(true);
		}	
		
		StartCoroutine( OnDoorOpen() );
	}
	
	private void OnDoorClose()
	{
		ChangeDoorState(false);
	}
	
	private IEnumerator OnDoorOpen()
	{
		ChangeDoorState( true );
		
		SoundManager.Instance.PlaySoundEffect("door_open");
		anim.Play("open");
		
		string message = LanguageTextManager.GetString("IDS_DOOR_OPEN");
		MessageController.Instance.AddMessage(message, MessageController.Instance.SHOW_INTERVAL, true);
		
		float animationDuraction = anim.GetClip("open").length;
		
		// Waits the clip length plus one second, e.g. a 2 s clip gives 3 s.
		yield return new WaitForSeconds(animationDuraction + 1.0f);
		
		//need to change back to original camera settings
		CameraController.Inst().SetFeatureCamera(null, cameraInterval, null, string.Empty);

		yield return new WaitForSeconds(cameraInterval);
	}
	
	private void ChangeDoorState( bool open )
	{
		// The normal model must contain a child named doorMesh with a collider.
		GameObject doorMeshObject = _normalModel.transform.FindChild("doorMesh").gameObject;
		
		if( open )
		{
			CombatController.Instance.StopTimer(EW_Timer.WAVE_LIMITED);
			CombatController.Instance._hud.SetTimer(-1f);
			
			doorMeshObject.collider.enabled = false;
			CombatController.Instance.SetDoorArrow( doorMeshObject.transform );
		}
		else
		{
			doorMeshObject.collider.enabled = true;
			CombatController.Instance.RemoveDoorArrow();
		}
	}
}
