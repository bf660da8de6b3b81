using UnityEngine;

// Marks the coin tower root made by CoinTowerCreator; holds the door collider it turns on and off.
public class CoinTower : MonoBehaviour
{
    public CapsuleCollider capsuleCollider;
}
