using UnityEngine;

public static class RigidBodySettingsApplier
{
    /// <summary>Applies the setting to the rigid body and restores its own values after duration seconds.</summary>
    public static void apply_temporary_setting(Rigidbody rigid_body, RigidBodySetting setting, float duration)
    {
        float original_mass = rigid_body.mass;
        float original_drag = rigid_body.drag;

        rigid_body.mass = setting.mass;
        rigid_body.drag = setting.drag;

        MonoBehaviourProxy.ExecuteAfterDelay(duration, delegate
        {
            // the item may have been collected and destroyed meanwhile
            if (rigid_body != null)
            {
                rigid_body.mass = original_mass;
                rigid_body.drag = original_drag;
            }
        });
    }
}
