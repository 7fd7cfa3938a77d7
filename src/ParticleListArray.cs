/*
 * Plays, queries and stops entries of _particleList through ParticleManager, picking the first
 * entry whose _name equals the given name. Follow-mode entries keep the slot id they get, so later
 * queries and stops reach the same instance.
 */
using UnityEngine;

public class ParticleListArray : MonoBehaviour
{
	public ParticleList[] _particleList = null;
	
	public void PlayParticle(string name)
	{
		foreach (ParticleList p in _particleList) {
			// _name is dereferenced here, so every entry needs a non-null name.
			if (p._name.Equals(name)) {
				int pid = -1;
				// Pid is cleared first. An entry with no anchor returns with Pid still at -1.
				p.Pid = -1;
				
				if (p._pos == null) {
					return;
				}
				
				Vector3 pos = p._pos.position;
				ParticlePlayer pp;
				// When the effect is over its slot may go to another effect, so the entry lets go of it.
				ParticlePlayer.ParticleOnOver over = delegate { if (p.Pid == pid) p.Pid = -1; };
				if(p._followPlayerAll){
					ParticleManager.Instance.InitPlayer(p._particle, -1, ref pos, out pp, over, out pid, p._pos);
					ParticleManager.Instance.PlayDirectly(pid);
					ParticleManager.Instance.SetFollowTransform(pid, true);
				}else if (p._followPlayer) {
					ParticleManager.Instance.InitPlayer(p._particle, -1, ref pos, out pp, over, out pid, p._pos);
					ParticleManager.Instance.PlayDirectly(pid);
				} else {
					// Non-follow effects are fire-and-forget: pid stays -1, so this entry can't be
					// queried or stopped later.
					ParticleManager.Instance.PlayDirectly(p._particle, -1, ref pos);
				}
				
				// The over callback compares against this same local pid. It therefore clears Pid
				// only while the entry still holds that slot, not after a later replay.
				p.Pid = pid;
				break;
			}
		}
	}
	
	public bool IsParticlePlaying(string name){
		foreach (ParticleList p in _particleList) {
			if (p._name.Equals(name)) {
				return ParticleManager.Instance.IsElemPlaying(p.Pid);
			}
		}
		return false;
	}
	
	public void StopParticle(string name) {
		foreach (ParticleList p in _particleList) {
			if (p._name.Equals(name)) {
				ParticleManager.Instance.StopParticle(p.Pid, 0);
				p.Pid = -1;
				break;
			}
		}
	}
}
