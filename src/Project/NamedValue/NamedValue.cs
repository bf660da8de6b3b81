using System;
using System.Runtime.InteropServices;
using UnityEngine;

[Serializable]
public class NamedValue<T> : NamedValueBase where T : System.IComparable
{
    // -- PUBLIC EVENTS DELEGATES -- //
    
    // -- PUBLIC-PRIVATE PROPERTIES -- //
    /// <summary>
    /// Gets or sets the value
    /// Value will only be set if it is actually different (duplicate proof)
    /// Calls on_changed_event() if different
    /// </summary>
    public T Value
    {
        get { return m_value; }
        set
        {
            // The null check comes first so Equals is never called on a null reference. Because of
            // it, assigning while the current value is null always notifies, even when the new
            // value is also null.
            if( m_value == null || !m_value.Equals( value ) )
            {
                m_value = value;

                // Notify whoever is listening that it has changed
                if( on_changed_event != null )
                {
                    // Pegged values linked both ways stop after one round, because an equal value
                    // never notifies.
                    on_changed_event( this );
                }
            }

        }
    }

    /// <summary>
    /// Reads the runtime type of the current value, so it throws when Value is null.
    /// </summary>
    public override Type Type { get { return Value.GetType(); } }

    // -- PUBLIC PROPERTIES -- //

    // -- PRIVATE PROPERTIES -- //

    // -- SERIALIZED PROPERTIES -- //
    [SerializeField]
    T m_value = default( T );

    // -- CACHED COMPONENTS -- //

    // -- NON-SERIALIZED -- //

    // -- PUBLIC METHODS -- //

    public NamedValue( string name, [Optional] T default_value )
    {
        Name = name;
        Value = default_value;
    }

    /// <summary>
    /// Sets the value from outside the module in a gamewide way. i.e. think player health values
    /// This updates the last change time so you can track how much has changed going forward.
    /// Where one shot events are fired when the value actually changes, and this is the moment that
    /// the values does actually change.
    /// </summary>
    /// <param name="new_value"></param>
    public void set_time_tracked_value_internal( T new_value )
    {
        Value = new_value;
        // The timestamp is refreshed even when the value is unchanged, so SecondsSinceLastChange
        // restarts.
        m_last_change_time = Time.time;
    }

    /// <summary>
    /// Use this to keep one NamedValue pegged to the value of another
    /// Calls: [Value]
    /// </summary>
    public void on_changed_listener( NamedValue<T> update_from )
    {
        Value = update_from.Value;
    }
    
    /// <summary>
    /// Converting a null NamedValue throws NullReferenceException.
    /// </summary>
    public static implicit operator T( NamedValue<T> cast_from )
    {
        return cast_from.Value;
    }

    // -- PRIVATE METHODS -- //
}
