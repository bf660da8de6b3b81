/*
 * After the base fill, picks the background sprite: spriteFor2D for PlayerResource rewards and
 * spriteFor3D for all other reward types.
 */
using UnityEngine;

public class RewardItemChest : RewardItem
{
  #region Property

  [SerializeField] private UISprite background;
  
  [SerializeField] private string spriteFor2D;
  
  [SerializeField] private string spriteFor3D;

  #endregion Property

  public override void Actuate(ChestRewardData rewardData)
  {
    base.Actuate(rewardData);

    background.spriteName = rewardData.reward_type == ChestRewardType.PlayerResource ? spriteFor2D : spriteFor3D;
  }
}
