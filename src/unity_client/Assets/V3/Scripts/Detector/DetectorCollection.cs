/*
 * Handles items that enter the collection trigger. It resolves the item either directly or through
 * a TAGPItem's associated item, then plays a sound chosen by the item's type and DataID. It resets
 * the item's layer, notifies subscribers of on_collection_event, starts the collection particle
 * effect, and, when statistics are on, increments counters on PerformanceTracker. Subscribers
 * receive the same ItemCollectable instance that decided the audio and statistics branches.
 */
using System;
using UnityEngine;

public class DetectorCollection : MonoBehaviour
{
    [SerializeField] ParticleSystem m_item_collection_fx;
    [SerializeField] AudioSource collectSpecialCoinAudio;
    [SerializeField] AudioSource collectPrizeAudio;
    [SerializeField] AudioSource collectBadgeAudio;
    [SerializeField] AudioSource collectCoinAudio;
    [SerializeField] AudioClip collectCoinClip;

    public static event Action<ItemCollectable> on_collection_event;

    void OnTriggerEnter(Collider collider)
    {
        // Only colliders on layer 9 or 26 are handled, and disabled colliders are ignored.
        if (collider.gameObject.layer == 9 || collider.gameObject.layer == 26)
        {
            if (collider.enabled == true)
            {
                ItemCollectable l_itemCollectable = collider.GetComponent<ItemCollectable>();

                // When the collider has no ItemCollectable itself, its TAGPItem's associateItem is
                // used instead. If both are missing, the collider is ignored.
                if (l_itemCollectable == null)
                {
                    TAGPItem tagpItem = collider.GetComponent<TAGPItem>();
                    l_itemCollectable = tagpItem == null ? l_itemCollectable : tagpItem.associateItem;
                }

                if (l_itemCollectable == null)
                    return;

                if (SavedDataManager.playerSave.sfxON == true)
                {
                    // The branches are tried in order and at most one sound plays. A Coin whose
                    // DataID is not "1005" uses collectSpecialCoinAudio, while a Coin with "1005"
                    // skips this branch and reaches the last one.
                    if (l_itemCollectable is Coin && l_itemCollectable.DataID != "1005" && !collectSpecialCoinAudio.isPlaying)
                    {
                        collectSpecialCoinAudio.CDPlay();
                    }
                    else if (l_itemCollectable is Prize && !collectPrizeAudio.isPlaying)
                    {
                        collectPrizeAudio.CDPlay();
                    }
                    else if (l_itemCollectable is Badge && !collectBadgeAudio.isPlaying)
                    {
                        collectBadgeAudio.CDPlay();
                    }
                    else if (l_itemCollectable.DataID == "1005")
                    {
                        collectCoinAudio.PlayOneShot(collectCoinClip);
                    }
                }


                // Moving the item from layer 26 to layer 9 lets triggers that accept only layer 9,
                // such as the gutter detector, still react to it later.
                if (collider.gameObject.layer == 26)
                {
                    collider.gameObject.layer = 9;
                }

                // With no subscribers the event is null, so it is skipped.
                if (on_collection_event != null)
                    on_collection_event(l_itemCollectable);

                // IsAlive(true) also counts child systems. The effect therefore only restarts once
                // it has fully finished, and a collection during playback leaves it running.
                if (m_item_collection_fx != null && m_item_collection_fx.IsAlive(true) == false)
                {
                    m_item_collection_fx.Play();
                }
                #region Statistic Tracking
                if (AppMain.Instance.turnOnStatistic == true)
                {
                    // The checks run in order. For example, a Prize whose DataID were "1001" would
                    // count as a giant coin, not a prize.
                    if (l_itemCollectable.DataID == "1005")
                    {
                        PerformanceTracker.Instance.goldCoinCollectCount++;
                    }
                    else if (l_itemCollectable.DataID == "1001")
                    {
                        PerformanceTracker.Instance.giantCoinCollectCount++;
                    }
                    else if (l_itemCollectable.DataID == "1010")
                    {
                        PerformanceTracker.Instance.silverCoinCollectCount++;
                    }
                    else if (l_itemCollectable is Prize)
                    {
                        PerformanceTracker.Instance.prizeCollectCount++;
                    }
                }
                #endregion
            }
        }
    }
}
