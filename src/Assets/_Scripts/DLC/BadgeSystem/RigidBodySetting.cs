using System;

[Serializable]
public class RigidBodySetting
{
    public float mass = 1f;
    public float drag = 4f;
}
