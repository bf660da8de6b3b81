using UnityEngine;

// Keeps a pooled effect on a moving item (e.g. the "new badge" sparkle on a badge piece) until the item leaves.
public class TargetFollower : MonoBehaviour
{
    private Transform m_target;
    private bool m_activate_rotation;
    private bool m_only_active_in_machine;
    private ParticleSystem m_target_follower;

    public void Actuatre(Transform target, bool activateRotation, bool onlyActiveInMachine, ParticleSystem targetFollower)
    {
        m_target = target;
        m_activate_rotation = activateRotation;
        m_only_active_in_machine = onlyActiveInMachine;
        m_target_follower = targetFollower;

        Follow();
    }

    private void LateUpdate()
    {
        if (m_target_follower == null)
            return;

        // target destroyed, or (when asked) no longer on the board
        if (m_target == null || (m_only_active_in_machine && !m_target.gameObject.activeInHierarchy))
        {
            m_target_follower.Stop();
            MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(m_target_follower.gameObject);
            m_target_follower = null;
            m_target = null;
            return;
        }

        Follow();
    }

    private void Follow()
    {
        transform.position = m_target.position;
        if (m_activate_rotation)
        {
            transform.rotation = m_target.rotation;
        }
    }
}
