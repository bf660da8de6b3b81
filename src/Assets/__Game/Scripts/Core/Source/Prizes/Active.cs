using UnityEngine;

// A behaviour on an item that runs when the item reaches its trigger point (spawn, landing, collection, gutter).
public abstract class Active : MonoBehaviour
{
    public enum TriggerType
    {
        OnSpawn,
        OnLanding,
        OnCollection,
        OnSavedFromGutter,
        OnGutter,
    }

    [SerializeField]
    private TriggerType m_trigger_type = TriggerType.OnSpawn;

    public TriggerType Trigger { get { return m_trigger_type; } }

    public static void activate_all_activators(ItemCollectable item, TriggerType trigger)
    {
        if (item.Actives == null)
            return;

        for (int i = 0; i < item.Actives.Length; ++i)
        {
            Active active = item.Actives[i];
            if (active.enabled && active.Trigger == trigger)
            {
                active.activate(item);
            }
        }
    }

    protected abstract void activate(ItemCollectable item);
}
