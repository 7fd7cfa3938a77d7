/*
 * Component holding one array of bullet infos and one array of emitter infos.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletArray : MonoBehaviour
{
    public BulletInfo[] _bulletInfo;

    public BulletEmitterInfo[] _emitterInfo;
}
