/*
 * Times a mechanism's attacks: when the idle timer passes _holdTimeInIdle it presses attack if
 * auto-looping is on, and once the attack timer passes _holdTimeInAttack it releases attack,
 * resetting the timer.
 */
using UnityEngine;

public class MechanismAI : AI
{
	public bool _isAttackAutoLoop = false;
	public float _holdTimeInAttack = 3;
	
	public override void EnterIdle(ref float timeCount)
	{
	}
	
	public override void UpdateIdle(ref float timeCount)
	{
		if(timeCount > _holdTimeInIdle)
		{
			timeCount = 0f;
			
			if(_isAttackAutoLoop)
				CommandEvent(COMMAND_TYPE.KEY_PRESS, ButtonInput.BUTTONID.ATTACK);
		}
	}		

	public override void UpdateAttack( ref float timeCount, float deltaTime )
	{
		if(timeCount > _holdTimeInAttack)
		{
			timeCount = 0f;

			CommandEvent(COMMAND_TYPE.KEY_RELEASE, ButtonInput.BUTTONID.ATTACK);
		}
	}
}
