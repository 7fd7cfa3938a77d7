/*
 * Keeps one AI's running threat total per actor and tracks which entry is its current target.
 * SetThreat adds threat and changes the target only when another entry clearly outranks it;
 * RemoveThreatTarget drops an entry and, if it was the target, falls back to the highest remaining
 * threat. Clear resets both, and the two properties expose the target's actor and transform, or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class THREAT_ACTOR
{
    private THREAT _currentThreatTarget;
	
	public List<THREAT> _threatList=new List<THREAT>();

    public THREAT_ACTOR()
	{
	}
	
    /// <summary>
    /// Damage is truncated to int and raised to at least 1, so 0.4 or negative damage still counts
    /// as 1. The updated entry takes over only if its total is more than 10% above the current
    /// target's: against 100 it needs 111.
    /// </summary>
    public void SetThreat(float damage, ActionController targ)
	{
        int iValue = (int)damage;
		if (iValue<=0)
			iValue = 1;

        int threatIndex = _threatList.FindIndex(delegate(THREAT tt) { return (tt.Target == targ); });
		if (threatIndex >=0){
            _threatList[threatIndex].Threat += iValue;
		}else{
            THREAT threat = new THREAT(iValue, targ);
			threatIndex = _threatList.Count;
            _threatList.Add(threat);
		}
		
		// A single entry is always the target; adding to the target itself never switches, since x
		// > 1.1x fails for positive x.
		if (_threatList.Count == 1)	    {
            _currentThreatTarget = _threatList[0];
        }else if (_threatList[threatIndex].Threat > (_currentThreatTarget.Threat + _currentThreatTarget.Threat * 0.1)){
            _currentThreatTarget = _threatList[threatIndex];
        }
		
	}
	
	public void Clear()
	{
		_threatList.Clear();
		_currentThreatTarget=null;
	}

    public void RemoveThreatTarget(ActionController targ)
	{
        if (_threatList.Count == 0){
            _currentThreatTarget = null;
            return;
		}
        int index = _threatList.FindIndex(delegate(THREAT tt) {	return (tt.Target == targ); });
		if (index >= 0){
            _threatList.RemoveAt(index);
		}
        if (_threatList.Count == 0){
            _currentThreatTarget = null;
        }else if (_threatList.Count == 1){
            _currentThreatTarget = _threatList[0];
	    }else{		
            // _currentThreatTarget still points at the removed entry, so this test tells whether
            // the target itself was removed; removing any other entry keeps the current target.
            if (targ == _currentThreatTarget.Target ){		
                int ttValue = 0;								
                // The predicate raises ttValue as it scans the whole list, so the last entry it
                // keeps is the first one with the largest positive threat.
                List<THREAT> larger = _threatList.FindAll(delegate(THREAT tt) {
                                                bool isLarge = (tt.Threat > ttValue);
												if (isLarge)
													ttValue = tt.Threat;
												return isLarge; });
				if (larger.Count > 0){
                    _currentThreatTarget = larger[larger.Count - 1];
				}else{
                    _currentThreatTarget = _threatList[0];
				}
			}
		}
	}	
	
    public Transform CurrentTarget {
        get {
            if (_currentThreatTarget != null){
                return _currentThreatTarget.Target.thisTransform;
            }else{
                return null;
            }
        }
    }
    public ActionController CurrentActor
    {
        get
        {
            if (_currentThreatTarget != null)
            {
                return _currentThreatTarget.Target;
            }
            else
            {
                return null;
            }
        }
    }
	
}
