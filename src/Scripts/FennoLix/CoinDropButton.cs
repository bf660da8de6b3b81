/*
 * Turns touches on this object into drop positions. init subscribes to
 * InputManager.OnTouchResultEvent and shutdown unsubscribes, so each init needs a matching
 * shutdown or the listener runs more than once. Each touch result that hit this gameObject in the
 * Began phase raises on_button_down_event with the hit point, its z clamped between the two drop
 * zones.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinDropButton : MonoBehaviour {
    private const float DROP_POINT_Z_ADJUST = 0.0f; 

    [SerializeField] private GameObject m_drop_zone_front = null;
    [SerializeField] private GameObject m_drop_zone_back = null;

    public System.Action<Vector3> on_button_down_event;

    private float m_drop_zone_front_z;
    private float m_drop_zone_back_z;

    void Awake() {
        // The z positions are read once in Awake, so moving the zone objects later does not change
        // the clamp range.
        m_drop_zone_front_z = m_drop_zone_front.transform.position.z;
        m_drop_zone_back_z = m_drop_zone_back.transform.position.z;
    }

    public void init() {
        InputManager.OnTouchResultEvent += on_touched_event_listener;
    }

    public void shutdown() {
        InputManager.OnTouchResultEvent -= on_touched_event_listener;
    }

    void on_touched_event_listener(List<TouchResult> touch_results) {
        int touch_results_count = touch_results.Count;
        // Several touches that begin on the button in the same event each raise a separate drop.
        for (int i = 0; i < touch_results_count; i++) {
            if (touch_results[i].TouchedObject == gameObject && touch_results[i].Phase == TouchPhase.Began) {
                button_down(touch_results[i].RaycastIntersectionPosition);
            }
        }
    }

    void button_down(Vector3 intersection_point_vector3) {
        // clamp drop point so front or back zone object cannot be dropped out of because coins can bypass colliders
        intersection_point_vector3.z = Mathf.Clamp(intersection_point_vector3.z, m_drop_zone_front_z, m_drop_zone_back_z);

        if (on_button_down_event != null) {
            on_button_down_event(intersection_point_vector3);
        }
    }
}
