// Stand-in for the engine's legacy networking: with no peer connected, an RPC to All runs here at
// once, and one to Others reaches nobody.
namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

    public struct NetworkViewID
    {
        internal int _id;
        public override string ToString() { return "AllocatedID: " + _id; }
    }

    public class NetworkView : Behaviour
    {
        public NetworkViewID viewID;

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode != RPCMode.All && mode != RPCMode.AllBuffered) return;
            Engine.SendWith(gameObject, name, args);
        }
    }
}
