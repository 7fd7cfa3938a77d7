/*
 * Keeps a fixed table of 100 ParticlePlayer slots. InitPlayer takes a pooled copy of a source
 * prefab from GameObjectPool, stores its ParticlePlayer in the free slot _currentPoint and returns
 * that index as the pid the other calls use. Players are marked finished through IsDone, and
 * RemoveAt empties a slot and makes it the next one filled. The PlayDirectly overloads combine
 * init with play, and DisableAll blocks new effects and marks running ones done.
 */
using UnityEngine;

public class ParticleManager:MonoBehaviour {
	private ParticlePlayer[] _playerArray;
	static private ParticleManager _instance = null;
	/// <summary>
	/// Index of the next slot to fill, or -1 when all 100 slots are taken.
	/// </summary>
	private int _currentPoint = 0;
	public bool _disableAll = false;
	public bool DisableAll {
		get {return _disableAll;}
		set {
			// Setting the flag marks every live player done but doesn't empty the slots; a slot
			// frees only through RemoveAt.
			_disableAll = value;
			if(_playerArray != null){
			if (_playerArray.Length > 0) {
				for (int i=0; i<100; i++) {
					if (_playerArray[i] != null && !_playerArray[i].IsDone) {
						_playerArray[i].IsDone = true;
					}
				}
			}
			}
		}
	}
	
	static public ParticleManager Instance {
		get {
			return _instance;
		}
	}

	void OnDestroy(){
		RemoveAllElem();
		_instance = null;
	}
	
	void Awake(){
		_instance = this;
		_playerArray = new ParticlePlayer[100];
	}
	
	
    // Only for force trigger not many time/count but more time/count ==> O(n), not O(1)
	public void InitPlayer(GameObject source, float lifeTime, ref Vector3 pos, out ParticlePlayer pp, ParticlePlayer.ParticleOnOver pov, out int pid, Transform anchor){
		pid = -1;
		pp = null;
		// When disabled or full, this returns pid -1 and pp null. PlayDirectly ignores -1, so
		// callers may pass it straight on.
		if (!_disableAll && _currentPoint >= 0) { //maxSize is 100, if _currentPoint == -1 means array is full
			
			GameObject ob = GameObjectPool.Instance.AcquireLocal(source, pos, Quaternion.identity);
			
			// The pooled object must carry a ParticlePlayer component.
			_playerArray[_currentPoint] = ob.GetComponent<ParticlePlayer>();
			_playerArray[_currentPoint].IsDone = false;
			// The player receives this manager and its own slot index.
			_playerArray[_currentPoint].Init(lifeTime, this, _currentPoint, pov, anchor);
			
			pp = _playerArray[_currentPoint];
			pid = _currentPoint;
			
			// Find new position
			_currentPoint = -1;
			// The scan keeps the last empty index. With slots 3 and 7 empty, for example, the next
			// pick is 7. Each call costs a pass over all 100 slots.
			for (int i=0; i<100; i++) {
				if (_playerArray[i] == null) {
					_currentPoint = i;
				}
			}
		}
	}
	
	public void InitPlayer(GameObject source, float lifeTime, ref Vector3 pos, out ParticlePlayer pp){
		int pid = 0;
		InitPlayer(source, lifeTime, ref pos, out pp, null, out pid, null);
	}
	
	// For ApplyParticle
	public void InitPlayer(GameObject source, float lifeTime, ref Vector3 pos, out int pid){
		ParticlePlayer pp;
		InitPlayer(source, lifeTime, ref pos, out pp, null, out pid, null);
	}
	
	public void InitPlayer(GameObject source, float lifeTime, ref Vector3 pos, out int pid, Transform anchor){
		ParticlePlayer pp;
		InitPlayer(source, lifeTime, ref pos, out pp, null, out pid, anchor);
	}
	
	// InitPlayer + Play
	public void PlayDirectly(GameObject source, float lifeTime, ref Vector3 pos, ParticlePlayer.ParticleOnOver pov){
		int pid = 0;
		ParticlePlayer pp;
		InitPlayer(source, lifeTime, ref pos, out pp, pov, out pid, null);
		PlayDirectly(pid);
	}
	
	public void PlayDirectly(GameObject source, float lifeTime, ref Vector3 pos){
		int pid = 0;
		InitPlayer(source, lifeTime, ref pos, out pid);
		PlayDirectly(pid);
	}
	
	public void PlayDirectly(GameObject source, float lifeTime, ref Vector3 pos, Transform anchor){
		int pid = 0;
		InitPlayer(source, lifeTime, ref pos, out pid, anchor);
		PlayDirectly(pid);
	}
	
	public void PlayDirectly(GameObject source, float lifeTime, ref Vector3 pos, out int pid, Transform anchor){
		InitPlayer(source, lifeTime, ref pos, out pid, anchor);
		PlayDirectly(pid);
	}
	
	public void PlayDirectly(int pid){
		if (!_disableAll && pid >= 0) {
			if (_playerArray[pid] != null) {
				_playerArray[pid].Play();
			}
		}
	}
	
	public void RemoveAllElem(){
		if(_playerArray != null){
			if (_playerArray.Length > 0) {
				for (int i=0; i<_playerArray.Length; i++) {
					if(_playerArray[i] != null)
						_playerArray[i].ForceRemove();
				}
			}
		}
		_playerArray = null;
	}
	
	public void StopParticle(int idx, float timeDead) {
		if (idx >= 0 && idx < 100) {
			// timeDead is stored before the player is marked done. The slot stays taken until
			// RemoveAt.
			if ((_playerArray[idx] != null) && !_playerArray[idx].IsDone) {
				_playerArray[idx].DeadTime = timeDead;
				RemoveElem(idx);
			}
		}
	}
	
	public void SetScale(int idx, Vector3 scaleV) {
		if (idx >= 0 && idx < 100) {
			if ((_playerArray[idx] != null) && !_playerArray[idx].IsDone) {
				_playerArray[idx].ThisTransform.localScale = scaleV;
			}
		}
	}
	
	public void SetFollowTransform(int idx, bool ft){
		if (idx >= 0 && idx < 100) {
			// idx must refer to a filled slot, because this entry is dereferenced without a null
			// test.
			if (!_playerArray[idx].IsDone) {
				_playerArray[idx].FollowTransform = ft;
			}
		}
	}
	
	public bool IsElemPlaying(int idx){
		// An empty or out-of-range slot reports false, so a pid of -1 reads as not playing.
		if(idx >= 0 && idx < 100 && _playerArray[idx] != null){
			return !_playerArray[idx].IsDone;
		}
		return false;
	}
	
	public void RemoveElem(int idx){
		if (idx >= 0 && idx < 100) {
			// As in SetFollowTransform, idx must refer to a filled slot.
			if (!_playerArray[idx].IsDone) {
				_playerArray[idx].IsDone = true;
			}
		}
	}
	
	public void RemoveAt(int idx){
		if (idx >= 0 && idx < 100) {
			// The freed slot becomes the next one InitPlayer fills, even when a higher slot is
			// also free.
			_playerArray[idx] = null;
			_currentPoint = idx;
		}
	}
}
