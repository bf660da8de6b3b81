/*
 * A protobuf contract for one prize quest's configuration. The ProtoMember numbers 1–8 are the
 * wire field ids, so changing them breaks reading data written with the old numbers. ToString
 * prints the quest type followed by each target's key and value.
 */
using com.mvc.core;
using ProtoBuf;
using System.Collections.Generic;
[ProtoContract]
public class PrizeQuestConfig
{
    [ProtoMember(1)]
    public PrizeQuestType prizeQuestType;
    [ProtoMember(2)]
    public string iconID;
    [ProtoMember(3)]
    public KeyValuePair<string, int>[] questTargets;
    [ProtoMember(4)]
    public PrizeQuestState currentState;
    [ProtoMember(5)]
    public long questStartTime; // keep track of when this particular prize quest began
    [ProtoMember(6)]
    public int duration;
    [ProtoMember(7)]
    public int index; // keep track of prize index
    [ProtoMember(8)]
    public long deliveryStartTime;
    /// <summary>
    /// Pairs are joined with no separator, so one target ("a", 3) prints as the type followed by "
    /// Key: a Value: 3".
    /// </summary>
    public override string ToString()
    {
        string targetList = " ";
        for(int i = 0; i < questTargets.Length; ++i)
        {
            targetList += "Key: " + questTargets[i].Key + " Value: " + questTargets[i].Value;
        }
        return prizeQuestType + targetList;
    }
}
