/*
 * Binds a networked object to one of two transports, Photon or Unity networking, each with an RPC,
 * a reliable and an unreliable view. Awake caches the transform and collects the child
 * NetworkSyncController components. Start then deactivates the child hierarchy of whichever
 * transport NetworkManager has not enabled. A Bind call reparents this object under the observer,
 * registers itself on it, assigns the three view IDs, restarts the sync controllers and finally
 * notifies the observer. Binding depends on Awake having run first.
 */
using UnityEngine;

/// <summary>
///   Generalization.
///   這是Network Object的子物件(下層主體)、負責管理描述該Object的組件控制元件組。
///   該組件控制元件負責執行自動生成的監聽觀察者(where the type of specific components),
///   以及使其接受此Object的組件控制,亦即說,一個Object的控制中心是這個元件控制元件而不是監聽觀察者。
/// </summary>
[AddComponentMenu("Network Sync/Component Controller")]
public class NetworkComponentController : MonoBehaviour
{
        protected Transform _transform;
	public GameObject _photonSyncCom;
        public GameObject _networkSyncCom;
        public PhotonView _thisPhotonViewRPC;
        public PhotonView _thisPhotonViewReliable;
        public PhotonView _thisPhotonViewUnreliable;
        public NetworkView _thisNetworkViewRPC;
        public NetworkView _thisNetworkViewReliable;
        public NetworkView _thisNetworkViewUnreliable;
        NetworkSyncController[] syncControllers;
        IObjectEW _observer;
        
        
        public void Reset () {    
            // Re-runs Start on each sync controller found in Awake; syncControllers is null if
            // this is called before Awake.
            foreach (NetworkSyncController nsc in syncControllers) {        
                nsc.Start ();
	    }
        }
        
        public string strViewID {    
            get {
                // Reads the RPC view of the active transport, so the ID is meaningful only after
                // the matching Bind method has set it.
                return (NetworkManager.Instance.IsPhotonEnabled) ? _thisPhotonViewRPC.viewID.ToString () : _thisNetworkViewRPC
                    .viewID.ToString ();
            }
        }
        
        
	public IObjectEW Observer {    
		get {       
			return _observer;       
		}   
	}
        
        void Awake ()
        {
           _transform = transform; 
            syncControllers = gameObject.GetComponentsInChildren<NetworkSyncController> ();           
        }

        void Start ()
        {//Only enable a transmitting method
            if (NetworkManager.Instance.IsPhotonEnabled) {
                _networkSyncCom.SetActiveRecursively (false);
            } 
            else  {
                _photonSyncCom.SetActiveRecursively (false);
            }
        }

        // PhotonNetwork驅動
        public void BindNetworkViewByPhoton (IObjectEW obj, PhotonViewID reliable_ID, PhotonViewID UnReliable_ID, PhotonViewID RPC_ID)
        {
                _observer = obj;
                // The cast requires the IObjectEW implementation to be a Component; any other
                // implementation throws InvalidCastException here.
                _transform.parent = ((Component)obj).gameObject.transform;
                obj.Networkcontroller = this;
                _thisPhotonViewReliable.viewID = reliable_ID;
                _thisPhotonViewUnreliable.viewID = UnReliable_ID;
                _thisPhotonViewRPC.viewID = RPC_ID;
                // The view IDs are set before the controllers restart, and the observer is
                // notified only after that.
                Reset ();
                
                _observer.OnNetworkInstance ();     

        }
        
        
        // Unity網路驅動
        public void BindNetworkViewByUnity (IObjectEW obj, NetworkViewID reliable_ID, NetworkViewID UnReliable_ID, NetworkViewID RPC_ID)
        {
                _observer = obj;
                _transform.parent = ((Component)obj).gameObject.transform;
                obj.Networkcontroller = this;
                // Same steps as the Photon binding, applied to the Unity NetworkView fields.
                _thisNetworkViewReliable.viewID = reliable_ID;
                _thisNetworkViewUnreliable.viewID = UnReliable_ID;
                _thisNetworkViewRPC.viewID = RPC_ID;
                Reset ();    
		
                _observer.OnNetworkInstance ();     
        }

}
