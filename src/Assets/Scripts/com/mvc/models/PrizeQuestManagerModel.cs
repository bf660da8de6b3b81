/*
 * Holds an id and two integer counts, which ToString formats as "id - not_owned - owned", for
 * example "5 - 2 - 1".
 */
using com.mvc.core;
using com.mvc.mapper;
using com.mvc.views;
using DG.Tweening;
using ProtoBuf;
using UnityEngine;
public class PrizeQuestData
{
    public int id;
    public int not_owned;
    public int owned;
    public override string ToString()
    {
        return string.Format("{0} - {1} - {2}", id, not_owned, owned);
    }
}
