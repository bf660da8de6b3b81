/*
 * Shows a number and a reward amount on two labels, each set from an int by its own setter.
 */
using UnityEngine;

public class GUITicketReward : MonoBehaviour
{
    [SerializeField]
    private UILabel label_Number;

    [SerializeField]
    private UILabel label_Reward;

    public void SetNumber(int number)
    {
        label_Number.text = number.ToString();
    }

    public void SetReward(int reward)
    {
        label_Reward.text = reward.ToString();
    }
}
