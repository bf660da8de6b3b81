/*
 * Flies collected prizes into display slots and out again. AddPrizeToDisplay spawns one pooled
 * object per prize id at z -500 and jumps it into slot prizeDic.Count % 4. RemovePrize moves it at
 * z 700 to a world position converted into NGUI space, then despawns it. Adding an id already
 * present does nothing.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class GUIRewardDisplayManager : MonoBehaviour
{
    [SerializeField]
    private Transform[] displayLocations;

    private Dictionary<string, GameObject> prizeDic;

    public void AddPrizeToDisplay(string prizeDataID, GameObject prizeToDisplay, Vector3 original)
    {
        if (prizeDic == null)
        {
            prizeDic = new Dictionary<string, GameObject>();
        }

        if (!(prizeDic.ContainsKey(prizeDataID)))
        {
            // Slots cycle over four locations: the fifth distinct prize, with count 4, reuses slot
            // 0, so displayLocations needs at least four entries.
            int index = prizeDic.Count % 4;
            GameObject prize = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(prizeToDisplay, true) as GameObject;
            prize.transform.SetParent(transform);
            prize.transform.localPosition = new Vector3(0,0,-500);
            prize.transform.localRotation = displayLocations[index].localRotation;
            prize.transform.localScale = displayLocations[index].localScale;
            prize.transform.DOLocalJump(displayLocations[index].localPosition, 1, 1, 0.5f);
            prizeDic.Add(prizeDataID, prize);
        }
    }

    public bool RemovePrize(string prizeDataID, Vector3 targetPosition)
    {
        GameObject prizeToRemove = null;
        // Returns false when nothing was ever added or this id is not displayed.
        if(prizeDic == null || !(prizeDic.TryGetValue(prizeDataID, out prizeToRemove)))
        {
            return false;
        }
        // The entry is removed before the tween, so the same id can be added again while the old
        // object is still flying out.
        prizeDic.Remove(prizeDataID);
        prizeToRemove.transform.SetLocalPosZ(700);
        Vector3 localPos = MSingletonMonoBehaviour<GUIManager>.Instance.WordToNGUIPosition(targetPosition);
        localPos.z = 700;
        prizeToRemove.transform.DOLocalMove(localPos, 0.5f).OnComplete(()=> {
            MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(prizeToRemove);
        });
        return true;
    }
}
