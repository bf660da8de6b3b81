/// <summary>
/// Aggregates several Bonus&lt;int&gt; objects. Value and Level are recomputed sums on every read
/// and are never stored in the base value.
/// </summary>
public class CombinedBonusInt : NamedValue<int>
{
    // -- PUBLIC EVENTS DELEGATES -- //
    public event System.Action<int> on_level_changed_event;
    
    // -- PUBLIC-PRIVATE PROPERTIES -- //

    // -- PUBLIC PROPERTIES -- //

    /// <summary>
    /// Sums all sub bonus values
    /// </summary>
    public int Value
    {
        get
        {
            int val = 0;
            // An empty array sums to 0. The addition is unchecked by default, so an overflowing
            // total wraps around.
            for( int i = 0; i < m_bonuses.Length; i++ )
            {
                val += m_bonuses[i].Value;
            }

            return val;
        }
    }

    /// <summary>
    /// Sums all sub level values for everyone to display
    /// </summary>
    public int Level
    {
        get
        {
            int level = 0;
            for( int i = 0; i < m_bonuses.Length; i++ )
            {
                level += m_bonuses[i].Level;
            }
            return level;
        }
    }

    // -- PRIVATE PROPERTIES -- //
    Bonus<int>[] m_bonuses = null;

    // -- SERIALIZED PROPERTIES -- //

    // -- CACHED COMPONENTS -- //

    // -- NON-SERIALIZED -- //

    // -- PUBLIC METHODS -- //
    public CombinedBonusInt( string name, Bonus<int>[] bonuses ) : base( name, default(int))
    {
        // The array is kept by reference, so later changes to its elements show up in the sums.
        m_bonuses = bonuses;

        // Hook up sub bonuses to tell us if they change
        for( int i = 0; i < m_bonuses.Length; i++ )
        {
            // Each sub bonus keeps a reference back to this instance through this handler.
            m_bonuses[i].on_level_changed_event += on_level_changed_listener;
        }
    }

    public void on_level_changed_listener( int level_in )
    {
        if( on_level_changed_event != null )
        {
            // Forwards the combined level, not the sub bonus's level_in: sub levels 2 and 3 report
            // 5.
            on_level_changed_event( Level );
        }
    }

    public override string ToString()
    {
        string ret = string.Empty;
        for( int i = 0; i < m_bonuses.Length; i++ )
        {
            ret += m_bonuses[i].ToString();
            ret += "\n";
        }

        ret += string.Format( "CombinedBonus<{0}>: Name={1}, Value={2}, Level={3}", typeof( int ).Name, Name, Value, Level );
        return ret;
    }

    // -- PRIVATE METHODS -- //
}
