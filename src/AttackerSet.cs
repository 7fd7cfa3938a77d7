/*
 * Holds an inspector-assigned array of GameObjects; Start and Update are empty.
 */
using UnityEngine;

public class AttackerSet : MonoBehaviour
{
    public GameObject[] _attackerSet;

    void Start()
    {
    }

    void Update()
    {
    }
}
