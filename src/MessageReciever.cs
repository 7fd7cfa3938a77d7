/*
 * Stores one Attacker reference and one BulletBase reference for other components.
 */
using UnityEngine;

public class MessageReciever : MonoBehaviour
{
    public Attacker parent;
    public BulletBase _bParent;
}
