/*
 * Plays a flying key animation. A key chosen by index rises, travels along a curved path to a
 * destination and shrinks, then a hide effect appears there and the callback fires. Spawned keys
 * are tracked, so disabling the component destroys any keys still in flight.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class KeyPurchaseEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject keyPrefab01;
    [SerializeField]
    private GameObject keyPrefab02;
    [SerializeField]
    private GameObject keyPrefab03;
    [SerializeField]
    private GameObject keyPrefab04;
    [SerializeField]
    private GameObject fx_ShowStar;
    [SerializeField]
    private GameObject fx_HideStar;

    private List<GameObject> list;

    /// <summary>
    /// keyIndex 1 to 4 selects a prefab, and positions are local to this object. Timeline: rise and
    /// grow from 0 to 0.5 s, path from 0.5 to 1.0 s, shrink from 0.9 to 1.2 s, cleanup at 2 s.
    /// </summary>
    public void DoKeyPurchaseEffect(int keyIndex, Vector3 original, Vector3 destination, Action onComplate)
    {
        if (list == null)
        {
            list = new List<GameObject>();
        }

        GameObject keyPrefab = null;

        switch (keyIndex)
        {
            case 1:
                keyPrefab = this.keyPrefab01;
                break;
            case 2:
                keyPrefab = this.keyPrefab02;
                break;
            case 3:
                keyPrefab = this.keyPrefab03;
                break;
            case 4:
                keyPrefab = this.keyPrefab04;
                break;
            default:
                break;
        }

        GameObject key = NGUITools.AddChild(this.gameObject, keyPrefab);
        key.SetActive(false);
        GameObject hideFX = NGUITools.AddChild(this.gameObject, fx_HideStar);
        hideFX.SetActive(false);
        list.Add(key);
        key.transform.localPosition = original;
        // Shifted up by 100 so the rise ends exactly where the path starts.
        original += Vector3.up * 100; ;
        key.SetActive(true);

        key.transform.DOLocalMoveY(original.y, 0.5f);

        key.transform.FindChild("Graphic").localScale = Vector3.zero;
        key.transform.FindChild("Graphic").DOScale(2, 0.5f).SetEase(Ease.OutBack);

        Vector3[] path = new Vector3[3];
        path[0] = original;
        Vector3 ab = destination - original;
        // The control point sits 100 units off the midpoint, perpendicular to the move in the
        // screen plane. For a rightward move with ab = (1,0,0), the cross product with forward is
        // (0,-1,0), which negates to (0,1,0), so the arc bulges upward.
        Vector3 h = -Vector3.Cross(ab, Vector3.forward).normalized;
        path[1] = (original + destination) / 2f + h * 100;
        path[2] = destination;
        key.transform.DOLocalPath(path, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear)
            .OnComplete(
            () =>
            {
                hideFX.transform.localPosition = key.transform.localPosition;
                hideFX.SetActive(true);
                if (onComplate != null)
                {
                    onComplate();
                }
            }
            )
            .SetDelay(0.5f);

        key.transform.FindChild("Graphic").DOScale(0, 0.3f).SetDelay(0.9f);

        // After 2 s the hide effect and the key are destroyed, and the key is dropped from the
        // list.
        MonoBehaviourProxy.ExecuteAfterDelay(2, () =>
        {
            Destroy(hideFX);
            list.Remove(key);
            Destroy(key);
        });
    }

    /// <summary>
    /// The list holds only the keys, not the hide effects.
    /// </summary>
    void OnDisable()
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                Destroy(list[i]);
            }
            list.Clear();
        }
    }

}
