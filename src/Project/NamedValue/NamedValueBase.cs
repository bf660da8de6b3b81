/*
 * Holds a value's name, the time of its last tracked change and two delegate fields; disconnect
 * raises on_disconnect_event with this object.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class NamedValueBase
{
    public delegate void NamedValueAction( NamedValueBase named_value );
    // -- PUBLIC EVENTS DELEGATES -- //
    public NamedValueAction on_changed_event;
    public NamedValueAction on_disconnect_event;

    // -- PUBLIC-PRIVATE PROPERTIES -- //
    public string Name
    {
        get { return m_name; }
        protected set { m_name = value; }
    }

    public float SecondsSinceLastChange
    {
        // m_last_change_time starts at 0, so before any tracked set this equals Time.time.
        get { return Time.time - m_last_change_time; }
    }

    /// <summary>
    /// Null here; subclasses override it to report their value's type.
    /// </summary>
    public virtual System.Type Type { get { return null; } }

    // -- PUBLIC PROPERTIES -- //

    // -- PRIVATE PROPERTIES -- //
    
    // -- SERIALIZED PROPERTIES -- //
    [SerializeField]
    string m_name = string.Empty;

    // -- CACHED COMPONENTS -- //

    // -- NON-SERIALIZED -- //
    protected float m_last_change_time;

    // -- PUBLIC METHODS -- //

    public void disconnect()
    {
        if( on_disconnect_event != null )
        {
            on_disconnect_event( this );
        }
    }

    // -- PRIVATE METHODS -- //
}
