/*
 * Adds a level to a named value: setting Level stores it, copies the matching lookup table entry
 * into the base value, and raises on_level_changed_event with the new level. Value has no setter
 * here, so through a Bonus reference it changes only by level; on_level_changed_listener lets one
 * bonus follow another's level.
 */
using System.Collections.Generic;

public class Bonus<T> : NamedValue<T> where T : System.IComparable
{
    // -- PUBLIC EVENTS DELEGATES -- //
    public event System.Action<int> on_level_changed_event;
    
    // -- PUBLIC-PRIVATE PROPERTIES -- //
    public T Value 
    {
        get { return base.Value; }
    }

    // -- PUBLIC PROPERTIES -- //
    public virtual int Level
    {
        get { return m_level; }
        set
            {
            // The level is stored before the bounds check, so with a 3-entry table Level = 5 is
            // kept while Value stays at the old entry and no event fires; a negative level throws
            // on the array index.
            m_level = value;

            if( m_lookup_table != null )
            {
                if( m_level >= m_lookup_table.Length )
                {
                    return;
                }

                base.Value = m_lookup_table[m_level];
            }

            // Without a lookup table the level still changes and the event fires, but Value is
            // untouched.
            if( on_level_changed_event != null )
            {
                on_level_changed_event( m_level );
            }
        }
    }

    public T[] LookupTable
    {
        set
        {
            m_lookup_table = value;
        }
    }

    // -- PRIVATE PROPERTIES -- //

    // -- SERIALIZED PROPERTIES -- //
    private int m_level = 0;

    // -- CACHED COMPONENTS -- //

    // -- NON-SERIALIZED -- //
    T[] m_lookup_table = null;

    // -- PUBLIC METHODS -- //
    public Bonus( string name ) : base( name, default( T ) ) {}

    /// <summary>
    /// Sets the level and updates the value based on what level we are on
    /// </summary>
    public void on_level_changed_listener( int level_in )
    {
        Level = level_in;
    }

    public override string ToString()
    {
        return string.Format("Bonus<{0}>: Name={1}, Value={2}, Level={3}", typeof( T ).Name, Name, Value, Level );
    }

    public List<string> debug_string_data()
    {
        List<string> debug = new List<string>();
        debug.Add( Name );
        debug.Add( string.Format( "Value={0}", Value ) );
        debug.Add( string.Format( "Level={0}", Level ) );
        
        if( m_lookup_table != null )
        {
            string lookup_table_string = "{";
            foreach( T val in m_lookup_table )
            {
                // Each entry gets a trailing comma, so entries 1, 2, 3 print as {1,2,3,}.
                lookup_table_string += val.ToString() + ",";
            }

            lookup_table_string += "}";
            debug.Add( lookup_table_string );
        }
        else
        {
            debug.Add( "No lookup table" );
        }
        
        return debug;
    }

    // -- PRIVATE METHODS -- //
}
