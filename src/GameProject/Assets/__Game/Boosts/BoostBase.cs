/*
 * Base for every boost component. init turns the serialized boost type into a data ID, model name
 * and icon name through a static lookup. It then fetches the BoostData record that the display,
 * info, rarity, cost and duration properties read from. Subclasses supply trigger, load and save,
 * and call base.init before their own setup.
 */
using System;
using UnityEngine;

public abstract class BoostBase : MonoBehaviour
{
    [SerializeField]
    BoostType m_type = BoostType.Invalid;

    public BoostType Type { get { return m_type; } }
    public string DisplayName { get { return boostData.display_name; } }

    public string InfoText { get { return boostData.info; } }

    public BoostRarity Rarity { get { return boostData.rarity; } }

    public int CostPremium { get { return boostData.cost; } }
    string m_display_cost_premium;

    public string ModelName { get; private set; }
    public string IconName { get; private set; }

    public string DisplayAddDuration { get { return boostData.display_duration; } }

    string identifier;

    public string DataID { get { return identifier; } }


    public BoostData boostData;

	public virtual void init()
    {
        BoostDataMapping boostDataMapping;
        // The enum is cast to int to key the lookup. With no entry, the identifier, names and
        // boostData stay as they were and only an error is logged.
        if (Constant.Boost.BOOST_TYPE_TO_DATA_ID.TryGetValue((int)m_type, out boostDataMapping))
        {
            identifier = boostDataMapping.dataID;
            ModelName = boostDataMapping.modelName;
            IconName = boostDataMapping.iconName;

            //load the boost data for live ops values
            boostData = DataManager.GetBoostDataByID(identifier);
        }
        else
        {
            Debug.LogError("couldn't find target boost with type: " + m_type);
        }
    }

    public abstract void trigger(float factor_multiplier);
    public abstract void load();
    public abstract void save();
}
