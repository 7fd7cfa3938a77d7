using UnityEngine;

/// <summary>
/// A guard skill of an actor: the steps of a block and what a block or a parry does. This base
/// blocks nothing.
/// </summary>
public class DefenseBase : MonoBehaviour
{
	protected EW_DEFENCE_ACTION _defenseStep = EW_DEFENCE_ACTION.DISABLE;
	protected bool _inBlock;
	protected bool _inBlockBullet;
	protected Vector3 _inBlockDirection;
	protected Vector3 _inBlockSpeed;
	protected bool _parryAttIsOver;
	protected int _currentDamageLvl;
	protected int _currentRageLvl;
	protected int _currentSpecialLvl;

	public virtual void AttackEnd()
	{
	}

	public virtual void PlayEffect(Attacker weapon)
	{
	}

	public virtual bool OnEnableDefense(bool df)
	{
		return false;
	}

	public virtual bool Onblock(ref Vector3 direction, bool isBullet)
	{
		return false;
	}

	public virtual void FireBullet()
	{
	}

	public virtual void ChangeStep(EW_DEFENCE_ACTION eda)
	{
		_defenseStep = eda;
	}

	public virtual void UpdateLogic()
	{
	}

	public virtual void InitStateAni(ref EW_State_code[] stateCode, ref AnimationViewer aniViewer)
	{
	}

	public virtual bool CanBlock()
	{
		return false;
	}

	public virtual void BlockTarget(Attacker weapon, EW_HIT_TYPE eht)
	{
	}

	public virtual void FireCapsuleDamage(Attacker attacker)
	{
	}

	public virtual void ForceFireParry(Vector3 pos)
	{
	}
}
