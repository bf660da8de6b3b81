/*
 * Describes one candidate bonus toast. Awake loads its duration, cooldown and priority from
 * DataManager by the serialized bonusTestType, primes the cooldown bookkeeping, and builds the
 * show conditionals that subclasses supply through generate_show_conditionals. A scheduler such as
 * BonusTestTimer then calls conditions_are_met to test eligibility and compares Priority and
 * is_overridden_by to choose between candidates. That scheduler also writes IsCooldownExpired and
 * LastDisplayCountValue as toasts are shown and hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusTest : MonoBehaviour
{
    private const string BASE_SAVE_KEY = "BonusTest.";
    
    [SerializeField]
    private BonusTestType bonusTestType;
    [SerializeField]
    protected string m_identifier = "Unknow";
    [SerializeField]
    private bool m_wait_for_purchased = true;

    private bool m_allow_override;
    private int m_priority;
    private int m_display_cooldown;
    private float m_bonus_duration = 8f; 
	/// <summary>
	/// Filled on the first read of PremiumItem and reused after that.
	/// </summary>
	private PremiumItem m_premium_item;

    private bool m_can_be_repeated = true;
    
    protected BonusTestData bonusTestData;
    public bool CanBeRepeated
    {
        get
        {
            return m_can_be_repeated;
        }
    }
    public int LastDisplayCountValue { get; set; }
    public bool IsCooldownExpired { get; set; }
    protected List<ShowConditionalInfo> m_show_conditionals = new List<ShowConditionalInfo>();
	public const int PRIORITY_UNASSIGNED = 0;

	public PremiumItem PremiumItem
	{
		get
		{
			// A null result from get_item is not kept, so the lookup runs again on every read
			// until it returns an item.
			if (m_premium_item == null)
			{
				m_premium_item = MSingletonMonoBehaviour<BonusItemsManager>.Instance.get_item(m_identifier);
			}

			return m_premium_item;
		}
	}

    public string Identifier
    {
        get
        {
            return m_identifier;
        }
    }

	public virtual string MetricsIdentifier
	{
		get
		{
			return Identifier;
		}
	}
	public virtual string MetricsModifier
	{
		get
		{
			return String.Empty;
		}
	}
    
    public virtual int Priority
    {
        get
        {
            return m_priority;
        }
        set
        {
            m_priority = value;
        }
    }

    public virtual int DisplayCooldown
    {
        get
        {
            return m_display_cooldown;
        }
        set
        {
            m_display_cooldown = value;
        }
    }

    public float Duration
    {
        get
        {
            return m_bonus_duration;
        }
        protected set
        {
            m_bonus_duration = value;
        }
    }

    public bool AllowsOverride
    {
        get
        {
            return m_allow_override;
        }
    }

    public bool WaitForPurchased
    {
        get
        {
            return m_wait_for_purchased;
        }
    }

    public List<ShowConditionalInfo> ShowConditionals
    {
        get
        {
            return m_show_conditionals;
        }
    }

    public virtual bool Available
    {
        get
        {
            return true;
        }
    }
    protected virtual void Awake()
    {
        // An unavailable test returns before loading data or building conditionals, so its
        // conditional list stays empty and it never subscribes to the save event.
        if (!Available)
        {
            return;
        }
        bonusTestData = DataManager.GetBonusTestDataByType(bonusTestType);
        // When there is no data for this type, the type is only logged and the field defaults stay
        // in effect: duration 8, cooldown 0 and priority 0.
        if (null == bonusTestData)
        {
            Debug.Log(bonusTestType);
        }
        else
        {
            Duration = bonusTestData.duration;
            DisplayCooldown = bonusTestData.cooldown;
            Priority = bonusTestData.priority;
        }
        
        // Starts the display counter one cooldown back, so a cooldown of 3 gives -3, and marks the
        // cooldown expired so the first showing is not blocked.
        LastDisplayCountValue = -DisplayCooldown;
        IsCooldownExpired = true;
        
        m_show_conditionals = generate_show_conditionals();
        AppMain.on_before_save_event += on_before_save_listener;
    }


    /*
     * Hook up to on_before_save_event so you can write out your data if you need to.
     */
    private void on_before_save_listener()
    {
    }

    /// <summary>
    /// One named check. BooleanFunction returns false to veto showing or null to defer to later
    /// checks; Identifier and DetailedInfo only describe it.
    /// </summary>
    public struct ShowConditionalInfo
    {
        public string Identifier;
        public string DetailedInfo;
        public Func<bool?> BooleanFunction;

        public ShowConditionalInfo(string identifier, string detailed_conditional_info, Func<bool?> boolean_function)
        {
            this.Identifier = identifier;
            this.DetailedInfo = detailed_conditional_info;
            this.BooleanFunction = boolean_function;
        }
    }
    
    public virtual bool is_force_show_active()
    {
        return false;
    }

    /// <summary>
    /// Runs the conditionals in list order, and the first non-null result decides. For example,
    /// results null, false, true yield false without calling the third. If every check returns
    /// null, or the list is empty, the test passes.
    /// </summary>
    public virtual bool conditions_are_met()
    {
        for (int i = 0; i < m_show_conditionals.Count; ++i)
        {
            bool? result = m_show_conditionals[i].BooleanFunction();
            if (result.HasValue)
            {
                return result.Value;
            }
        }

        return true;
    }

    public virtual List<ShowConditionalInfo> generate_show_conditionals()
    {
        return new List<ShowConditionalInfo>();
    }
    
    public virtual void bonus_shown()
    {
    }

    /// <summary>
    /// True only when this test allows override and the other is a different, non-null test with a
    /// smaller Priority number; for example, this 5 and other 2 gives true. Smaller numbers rank
    /// higher, which matches how get_valid_bonus in BonusTestTimer picks the lowest number.
    /// </summary>
    public bool is_overridden_by(BonusTest test_to_compare)
    {
        if (!m_allow_override || test_to_compare == null || test_to_compare == this)
        {
            return false;
        }

        return Priority > test_to_compare.Priority;
    }
}
