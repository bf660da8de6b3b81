using UnityEngine;

// Gives the item a temporary rigid body setting (more drag) when triggered, so it settles instead of bouncing.
public class ActiveDrag : Active
{
    [SerializeField]
    private RigidBodySetting m_setting = new RigidBodySetting();

    [SerializeField]
    private float m_duration = 1f;

    protected override void activate(ItemCollectable item)
    {
        Rigidbody rigid_body = item.GetComponent<Rigidbody>();
        if (rigid_body != null)
        {
            RigidBodySettingsApplier.apply_temporary_setting(rigid_body, m_setting, m_duration);
        }
    }
}
