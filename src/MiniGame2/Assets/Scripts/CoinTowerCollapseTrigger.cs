/*
 * Asks the tower creator to collapse the tower on any layer-25 collision.
 */
using UnityEngine;

public class CoinTowerCollapseTrigger : MonoBehaviour {
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.layer == 25)
        {
            CoinTowerCreator.Instance.CollapseCoinTower();
        }
    }
}
