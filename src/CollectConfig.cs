using System;
using UnityEngine;

// How the flying icons of one resource are spawned (CollectResourcesManager, PerspectiveChestManager).
[Serializable]
public class CollectConfig
{
    public GameObject Prefab;
    public Vector3 minSpreadOutRotation;
    public Vector3 maxSpreadOutRotation;
}
