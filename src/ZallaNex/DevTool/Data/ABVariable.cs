/*
 * Named tuning variables for the dev tools, each registered in a static name-keyed registry when
 * constructed so that find can return it later. ABVariable<T> caches a single typed value.
 * ABVariableArray<T> keeps its default as a comma-joined string, and each subclass parses that
 * string lazily into a typed array. RawValue returns the default in both, so Value equals
 * DefaultValue unless OverrideEnabled is set, in which case the cached value is returned as is.
 * The listener marks caches dirty and raises OnValueChanged. The Int and Float wrappers fall back
 * to the default when the value lies outside optional bounds.
 */
using System.Collections.Generic;
using System.Linq;


/*
 *	NOTE:	All the magic is in get method of 
 *          the Value property.
 */
public abstract class ABVariable<T> : ABVariableBase {

	protected T     m_value                 = default(T);
	/// <summary>
	/// Starts true so that the first Value read copies RawValue into m_value.
	/// </summary>
	protected bool  m_value_is_dirty        = true;
    protected System.Action m_on_value_changed;
	
	public    T     DefaultValue            { get; private set; }	
	public    bool  OverrideEnabled         { get; protected set; }
	
	
	protected ABVariable(string name, T default_value) {
		Name                = name;
		DefaultValue        = default_value;
		m_value_is_dirty    = true;
		@add(this);
	}
	
    public event System.Action OnValueChanged {
        add     { m_on_value_changed += value; }
        remove  { m_on_value_changed -= value; }
	}

	protected virtual void var_value_changed_listener() {
		m_value_is_dirty    = true;
        if (m_on_value_changed != null)
            m_on_value_changed();
	}
	
	public virtual T Value {
		get {
			// With OverrideEnabled set, m_value is returned untouched even when dirty, so an
			// override survives change notifications.
			if(!OverrideEnabled && m_value_is_dirty) {
				m_value             = RawValue;
				m_value_is_dirty    = false;
			}
			return m_value;
		}
	}

	public T RawValue {
		get {
			return DefaultValue;
		}
	}

	public override string ToString () {
		return string.Format(@"ABVariable: {0}
Type: <{1}>
Value: {2}
Internal: {3}
Default: {4}",
			Name,
			typeof(T).ToString(),
			Value,
            "(null)",
			DefaultValue
		);
	}
}

/*
 *	NOTE:	All the magic is in get method of 
 *          the Value property.
 */
public abstract class ABVariableArray<T> : ABVariableBase {

	protected T[]		m_value_array;
	protected string	m_unparsed_value;
	protected string	m_unparsed_default_value;
    protected System.Action m_on_value_changed;

	/// <summary>
	/// Two flags: m_value_is_dirty refreshes the unparsed string, and m_parse_is_dirty rebuilds the
	/// typed array from that string.
	/// </summary>
	protected bool		m_parse_is_dirty		= true;
	protected bool		m_value_is_dirty		= true;
	
	public    T[]		DefaultValue			{ get; private set; }	
	public    bool		OverrideEnabled			{ get; protected set; }
	
	
	public ABVariableArray(string name, T[] default_value) {
		Name						= name;
		DefaultValue				= default_value;
		// default_value must not be null because it is joined here; {1,2,3} becomes "1,2,3".
		m_unparsed_default_value	= string.Join(",", (from x in default_value select x.ToString()).ToArray());
		m_parse_is_dirty			= true;
		m_value_is_dirty			= true;
		@add(this);
	}
	
    public event System.Action OnValueChanged {
        add     { m_on_value_changed += value; }
        remove  { m_on_value_changed -= value; }
	}
	
	protected string UnparsedDefaultValue {
		get {return m_unparsed_default_value;}
	}
	
	public T[] Value {
		get {
			// The flag is cleared before parse_values runs. parse_values reads UnparsedValue,
			// which itself refreshes from RawValue when dirty and not overridden.
			if(m_parse_is_dirty || m_value_array == null) {
				m_parse_is_dirty	= false;
				m_value_array		= parse_values();
			}
			
			return m_value_array;
		}
	}
	
	protected string UnparsedValue {
		get {
			if(!OverrideEnabled && m_value_is_dirty) {
				m_unparsed_value	= RawValue;
				m_value_is_dirty	= false;
			}
			return m_unparsed_value;
		}
	}

	public string RawValue {
		get {
			return m_unparsed_default_value;
		}
	}

	protected void var_value_changed_listener() {
		m_value_is_dirty	= true;
		// While overridden, the parsed array is left as is, matching UnparsedValue, which also
		// stops refreshing.
		if(!OverrideEnabled) {
			m_parse_is_dirty	= true;
		}
        if (m_on_value_changed != null)
            m_on_value_changed();
	}
	
	protected abstract T[] parse_values();
}

public class ABVariableArrayBool : ABVariableArray<bool> {

	public ABVariableArrayBool(string name, bool[] default_value)
	: base(name, default_value) {}

	protected override bool[] parse_values () {
		string unparsed_values	= UnparsedValue;
		// A null or empty string returns the DefaultValue array itself, so callers share that
		// instance.
		bool[] result			= DefaultValue;
		
		if(!string.IsNullOrEmpty(unparsed_values)) {
			string[] unparsed_values_array	= unparsed_values.Split(',');
			result							= new bool[unparsed_values_array.Length];
			
			for(int i = 0; i < unparsed_values_array.Length; i++) {
				// A failed TryParse writes false into the slot, so "true,x" yields {true, false}
				// rather than an error.
				bool.TryParse(unparsed_values_array[i], out result[i]);
			}
		}
		
		return result;
	}
}

public class ABVariableArrayFloat : ABVariableArray<float> {

	public ABVariableArrayFloat(string name, float[] default_value)
	: base(name, default_value) {}

	protected override float[] parse_values () {
		string unparsed_values	= UnparsedValue;
		float[] result			= DefaultValue;
		
		if(!string.IsNullOrEmpty(unparsed_values)) {
			string[] unparsed_values_array	= unparsed_values.Split(',');
			result							= new float[unparsed_values_array.Length];
			
			for(int i = 0; i < unparsed_values_array.Length; i++) {
				// TryParse uses the current culture, and any entry it rejects becomes 0.
				float.TryParse(unparsed_values_array[i], out result[i]);
			}
		}
		
		return result;
	}
}

public class ABVariableArrayInt : ABVariableArray<int> {

	public ABVariableArrayInt(string name, int[] default_value)
	: base(name, default_value) {}

	protected override int[] parse_values () {
		string unparsed_values	= UnparsedValue;
		int[] result			= DefaultValue;
		
		if(!string.IsNullOrEmpty(unparsed_values)) {
			string[] unparsed_values_array	= unparsed_values.Split(',');
			result							= new int[unparsed_values_array.Length];
			
			for(int i = 0; i < unparsed_values_array.Length; i++) {
				// "4,x,6" parses to {4, 0, 6}; the array length always equals the number of comma
				// pieces.
				int.TryParse(unparsed_values_array[i], out result[i]);
			}
		}
		
		return result;
	}
}

public class ABVariableArrayString : ABVariableArray<string> {

	public ABVariableArrayString(string name, string[] default_value)
	: base(name, default_value) {}

	protected override string[] parse_values () {
		string unparsed_values	= UnparsedValue;
		string[] result			= DefaultValue;
		
		if(!string.IsNullOrEmpty(unparsed_values)) {
			// Pieces are not trimmed: "a, b" gives "a" and " b".
			result		= unparsed_values.Split(',');
		}
		
		return result;
	}
}

public abstract class ABVariableBase {
	private static Dictionary<string, ABVariableBase> s_registry	= new Dictionary<string, ABVariableBase>();
	
	public string Name { get; protected set; }

	public static void add(ABVariableBase variable) {
		// Dictionary.Add throws ArgumentException when a second variable uses an existing name, so
		// names must be unique.
		s_registry.Add(variable.Name, variable);
	}
	
	public static ABVariableBase find(string name) {
		ABVariableBase result	= null;
		
		// A null name returns null without reaching TryGetValue; an unknown name also returns
		// null.
		if(name != null) {
			s_registry.TryGetValue(name, out result);
		}

		return result;
	}

    protected ABVariableBase() {
    }
}


/*
 * BoolVar
 */
public class ABVariableBool : ABVariable<bool> {
	public ABVariableBool(string name, bool default_value)
	: base(name, default_value) {}
}


/*
 * FloatVar
 */
public class ABVariableFloat : ABVariable<float> {
	private float? m_min;
	private float? m_max;
	
	public ABVariableFloat(string name, float default_value, float? min = null, float? max = null)
	: base(name, default_value) {
		m_min = min;
		m_max = max;
	}

	public override float Value {
		get {
			// Out-of-range values are not clamped but fall back to DefaultValue: with min 0 and
			// max 1, a value of 1.5 returns the default.
			if((m_min != null) && (base.Value < m_min)) {
				return DefaultValue;
			}
			
			if((m_max != null) && (base.Value > m_max)) {
				return DefaultValue;
			}
			
			return base.Value;
		}
	}

	public override string ToString () {
		return base.ToString() + string.Format(@"
Min Value: {0}
Max Value: {1}",
			m_min == null? "None" : m_min.Value.ToString(),
			m_max == null? "None" : m_max.Value.ToString()
		);
	}
}

/*
 * IntVar
 */
public class ABVariableInt : ABVariable<int> {
	private int? m_min;
	private int? m_max;
	
	public ABVariableInt(string name, int default_value, int? min = null, int? max = null)
	: base(name, default_value) {
		m_min = min;
		m_max = max;
	}
	
	public override int Value {
		get {
			// Same fallback as the float version: with min 1, a value of 0 returns DefaultValue.
			if((m_min != null) && (base.Value < m_min)) {
				return DefaultValue;
			}
			
			if((m_max != null) && (base.Value > m_max)) {
				return DefaultValue;
			}
			
			return base.Value;
		}
	}

	public override string ToString () {
		return base.ToString() + string.Format(@"
Min Value: {0}
Max Value: {1}",
			m_min == null? "None" : m_min.Value.ToString(),
			m_max == null? "None" : m_max.Value.ToString()
		);
	}
}

/*
 * StringVar
 */
public class ABVariableString : ABVariable<string> {
	public ABVariableString(string name, string default_value)
	: base(name, default_value) {}
}
