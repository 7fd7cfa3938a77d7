using UnityEngine;

public class CommonHitEffect : MonoBehaviour {
	
    // The effect of "PhysicalDamage" hit for melee
    public GameObject[] _physicalHitEffect;
	
	//The effect of "IceDamage" hit
	public GameObject[] _iceHitEffect;
	
	//The effect of "ThunderDamage" hit
	public GameObject[] _thunderHitEffect;
	
	//The effect of "FireDamage" hit
	public GameObject[] _fireHitEffect;

    // The effect of "PoisonDamage"
    public GameObject[] _poisonHitEffect;

	private static CommonHitEffect _instance = null;
	public static CommonHitEffect Instance{
		get{
			// Unity's bool test is false for a destroyed component, so a stale cached reference
			// also triggers a new scene search; the result is null when none exists.
			if(_instance == null || !_instance){
				_instance =  FindObjectOfType(typeof(CommonHitEffect)) as CommonHitEffect;
			}
			return _instance;
		}
	}
	
	void OnDestroy(){
		// Clearing the cache makes the next access search the scene again.
		_instance = null;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PlayHitEffect(EW_HIT_DAMAGE_TYPE hdt, EW_OBJECT_TYPE objT, bool isCriticalHit, ref Vector3 point)
    {
        // Index into every effect array: 0 normal, 1 critical, 2 mechanism. Mechanism wins over
        // critical, and each array needs an entry at every index it can be given.
        int side = 0;
        if (objT == EW_OBJECT_TYPE.OBJ_MECHANISM)
        {
            side = 2;       // mechanism
        }
        else if (isCriticalHit)
        {
            side = 1;       // critical hit
        }

        GameObject hitEffect = null;
	
	    // A damage type not listed here leaves hitEffect null, and it is still passed on.
	    switch( hdt )
	    {
        case EW_HIT_DAMAGE_TYPE.PHYSICAL:
            hitEffect = _physicalHitEffect[side];
            break;
	    case EW_HIT_DAMAGE_TYPE.FIRE:
		    hitEffect = _fireHitEffect[side];
		    break;
	    case EW_HIT_DAMAGE_TYPE.ICE:
		    hitEffect = _iceHitEffect[side];
		    break;
	    case EW_HIT_DAMAGE_TYPE.THUNDER:
		    hitEffect = _thunderHitEffect[side];
		    break;
        case EW_HIT_DAMAGE_TYPE.POISON:
            hitEffect = _poisonHitEffect[side];
            break;
	    }
	
        ParticleManager.Instance.PlayDirectly(hitEffect, -1, ref point);
    }
}
