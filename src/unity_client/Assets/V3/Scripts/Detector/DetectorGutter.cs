/*
 * Handles items that fall into the gutter trigger. An item is resolved from the collider or from a
 * TAGPItem's associated item, and a pooled particle effect is shown at a clamped position near it.
 * A gutter sound plays for most DataIDs, and on_gutter_event is raised. The pool list is created
 * in Awake and grows on demand up to m_particle_pool_max systems.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DetectorGutter : MonoBehaviour
{
    [SerializeField] public GameObject m_on_gutter_particle_prefab;
    [SerializeField] public float m_particle_offset_y = 1;
    [SerializeField] public int m_particle_pool_max = 10;

    [SerializeField] private AudioSource gutterAudioSource;

    private List<ParticleSystem> m_particle_pool;

    public static event Action<ItemCollectable> on_gutter_event;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == 9)
        {
            if (collider.enabled == true)
            {

                ItemCollectable l_itemCollectable = collider.GetComponent<ItemCollectable>();

                if (l_itemCollectable == null)
                {
                    TAGPItem tagpItem = collider.GetComponent<TAGPItem>();
                    l_itemCollectable = tagpItem == null ? l_itemCollectable : tagpItem.associateItem;
                }

                if (l_itemCollectable == null)
                    return;


                if (m_on_gutter_particle_prefab != null)
                {
                    // The first system that is not playing is reused. A new one is created only
                    // when every pooled system is busy.
                    ParticleSystem l_particle_system = m_particle_pool.FirstOrDefault(x => x.isPlaying == false);

                    if (l_particle_system == null)
                    {
                        // When the pool is full and every system is playing, no effect is shown
                        // for this item. For example, with a maximum of 10 and 10 active systems,
                        // the item is skipped.
                        if (m_particle_pool.Count < m_particle_pool_max)
                        {

                            l_particle_system = (Instantiate(m_on_gutter_particle_prefab, m_on_gutter_particle_prefab.transform.localPosition, m_on_gutter_particle_prefab.transform.localRotation) as GameObject).GetComponent<ParticleSystem>();
                            m_particle_pool.Add(l_particle_system);
                            // Setting parent keeps the world pose, and the position is overwritten
                            // below anyway.
                            l_particle_system.transform.parent = transform;
                        }
                    }

                    if (l_particle_system != null)
                    {
                        Vector3 l_position = collider.transform.position;
                        // Example with offset 1: an item at (1.4, 0.2, z) gives an effect at
                        // (1.05, 1.2, z).
                        l_position.Set(Mathf.Clamp(l_position.x, -1.05f, 1.05f), l_position.y + m_particle_offset_y, l_position.z);
                        l_particle_system.transform.position = l_position;

                        // Stopping before playing restarts a reused system from the beginning.
                        l_particle_system.Stop(true);
                        l_particle_system.Play(true);
                    }
                }

                if (SavedDataManager.playerSave.sfxON == true)
                {
                    // Items with DataID "1005" or "1010" never trigger this sound, and a sound
                    // already playing is not restarted.
                    if (gutterAudioSource.isPlaying == false && l_itemCollectable.DataID != "1005" && l_itemCollectable.DataID != "1010")
                    {
                        gutterAudioSource.CDPlay();
                    }
                }
                if (on_gutter_event != null)
                    on_gutter_event(l_itemCollectable);

            }
        }
    }

    void Awake()
    {
        // The list is created here, with its capacity set to the pool maximum. OnTriggerEnter
        // relies on it existing.
        m_particle_pool = new List<ParticleSystem>(m_particle_pool_max);
    }
}
