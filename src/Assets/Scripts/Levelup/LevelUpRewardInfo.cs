/// <summary>
/// A level-up chest reward still to be spawned on the board; kept in the save (playerSave.levelUpRewards).
/// </summary>
[ProtoBuf.ProtoContract]
public class LevelUpRewardInfo
{
	[ProtoBuf.ProtoMember(1)] public ChestRewardType rewardType;
	[ProtoBuf.ProtoMember(2)] public string rewardID;
	[ProtoBuf.ProtoMember(3)] public int rewardAmount;
}
