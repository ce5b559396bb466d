/*
 * Wraps remote test variables so game code reads typed values that fall back to local defaults.
 * Every wrapper registers itself by name in one shared static registry and makes sure the test
 * manager singleton exists before touching the service. Scalar and dictionary wrappers hold a
 * service variable of the same type and read through it on every access. Array wrappers hold a
 * comma-joined string variable and cache a parsed array that is rebuilt whenever the service
 * reports a change. Int and float wrappers also reject remote values outside optional bounds, and
 * each wrapper signals changes through its own OnValueChanged event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LeanplumSDK;

/// <summary>
/// Custom wrapper class for leanplum's Var<T> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public abstract class ABVariableBase
{
	/// <summary>
	/// Keyed by Name across every wrapper type; it lasts for the whole process, and no shown code
	/// removes entries.
	/// </summary>
	private static Dictionary<string, ABVariableBase> s_registry = new Dictionary<string, ABVariableBase>();

	// -------------------------------------------------------
	public string Name { get; protected set; }

	// -------------------------------------------------------
	public static void add(ABVariableBase variable)
	{
		// Dictionary.Add throws on a duplicate key, so building a second wrapper with an existing
		// name makes its constructor throw; for array wrappers the service variable has already
		// been defined by then.
		s_registry.Add(variable.Name, variable);
	}

	// -------------------------------------------------------
	public static ABVariableBase find(string name)
	{
		// An unknown name returns null instead of throwing.
		ABVariableBase reg_variable = null;
		s_registry.TryGetValue(name, out reg_variable);
		return reg_variable;
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<T> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public abstract class ABVariable<T> : ABVariableBase
{
	/// <summary>
	/// Assigned by the derived constructor, and left null if defining the service variable threw,
	/// in which case Value returns DefaultValue. get_all_ab_variable_data finds this field by name
	/// through reflection, so renaming it drops the variable from the report.
	/// </summary>
	protected Var<T> m_internal_variable;
	protected Action m_on_value_changed;

	// -------------------------------------------------------
	public event Action OnValueChanged
	{
		add
		{
			m_on_value_changed += value;
		}
		remove
		{
			m_on_value_changed -= value;
		}
	}

	// -------------------------------------------------------
	public T DefaultValue { get; private set; }

	// -------------------------------------------------------
	protected ABVariable(string name, T default_value)
	{
		// Make sure the test manager is instantiated before we use this object
		Singleton<ABTestManager>.instantiate();

		// Registration happens here, before the derived constructor defines the service variable,
		// so the wrapper can be found by name even if that definition fails.
		Name = name;
		DefaultValue = default_value;

		ABVariableBase.add(this);
	}

	// -------------------------------------------------------
	public virtual T Value
	{
		get
		{
			// Fallback on the default if the value retrieved is null for some reason
			return m_internal_variable == null ? DefaultValue : m_internal_variable.Value;
		}
	}

	// -------------------------------------------------------
	protected virtual void var_value_changed_listener()
	{
		// Derived constructors attach this to the service's ValueChanged event; OnValueChanged is
		// raised only when it has subscribers.
		if (m_on_value_changed != null) m_on_value_changed();
	}

	// -------------------------------------------------------
	public override string ToString()
	{
		// Value is virtual, so range-checked wrappers print their accepted value next to the raw
		// internal one; a failed definition prints (null) for the internal value.
		return string.Format("ABVariable: {0}\nType: <{1}>\nValue: {2}\nInternal: {3}\nDefault: {4}", Name, typeof(T).ToString(), Value, m_internal_variable != null ? m_internal_variable.Value.ToString() : "(null)", DefaultValue);
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<bool> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableArrayBool : ABVariableBase
{
	/// <summary>
	/// The array is kept in the service as one comma-joined string, and the parsed result is cached
	/// in m_value.
	/// </summary>
	private Var<string> m_internal_variable;
	private Action m_on_value_changed;

	/// <summary>
	/// Null until the first read; the Value getter fills it, and each service change replaces it.
	/// </summary>
	private bool[] m_value;

	// -------------------------------------------------------
	public event Action OnValueChanged
	{
		add
		{
			m_on_value_changed += value;
		}
		remove
		{
			m_on_value_changed -= value;
		}
	}

	// -------------------------------------------------------
	public bool[] DefaultValue { get; private set; }

	// -------------------------------------------------------
	public ABVariableArrayBool(string name, bool[] default_value)
	{
		// Make sure the test manager is instantiated before we use this object
		Singleton<ABTestManager>.instantiate();

		Name = name;
		DefaultValue = default_value;

		try
		{
			// Defaults are joined with commas, so {true, false} is defined as "True,False". A
			// failure here is swallowed and leaves m_internal_variable null, but the wrapper is
			// still registered below.
			m_internal_variable = Var.Define(name, (string.Join(",", DefaultValue.Select(x => x.ToString()).ToArray())));
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}

		ABVariableBase.add(this);
	}

	// -------------------------------------------------------
	public bool[] Value
	{
		get
		{
			// After the first parse the cached array is returned; service updates refresh it
			// through var_value_changed_listener, not here.
			if (m_value == null)
			{
				// Parse the values on first access
				m_value = parse_values();
			}
			return m_value;
		}
	}

	// -------------------------------------------------------
	private bool[] parse_values()
	{
		// A null or empty remote string yields the DefaultValue array itself, the same reference,
		// so changing the returned array changes the default.
		string value_string = m_internal_variable == null ? null : m_internal_variable.Value;

		// Default to the default value
		bool[] final_value = DefaultValue;

		if (!string.IsNullOrEmpty(value_string))
		{
			string[] values = value_string.Split(',');
			final_value = new bool[values.Length];
			for (int i = 0; i < values.Length; ++i)
			{
				// bool.TryParse ignores case and writes false when it fails, so "true,maybe"
				// becomes {true, false} and the length always matches the item count.
				if (!bool.TryParse(values[i], out final_value[i]))
				{
					// Skipping due to invalid array data
				}
			}
		}

		return final_value;
	}

	// -------------------------------------------------------
	private void var_value_changed_listener()
	{
		// Parsing comes before the notification so handlers that read Value already see the new
		// array.
		m_value = parse_values();

		if (m_on_value_changed != null) m_on_value_changed();
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<float> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableArrayFloat : ABVariableBase
{
	private Var<string> m_internal_variable;
	private Action m_on_value_changed;

	private float[] m_value;

	// -------------------------------------------------------
	public event Action OnValueChanged
	{
		add
		{
			m_on_value_changed += value;
		}
		remove
		{
			m_on_value_changed -= value;
		}
	}

	// -------------------------------------------------------
	public float[] DefaultValue { get; private set; }

	// -------------------------------------------------------
	public ABVariableArrayFloat(string name, float[] default_value)
	{
		// Make sure the test manager is instantiated before we use this object
		Singleton<ABTestManager>.instantiate();

		Name = name;
		DefaultValue = default_value;

		try
		{
			// Defaults are formatted with ToString under the invariant culture, and float.TryParse
			// reads the remote items under the invariant culture too, so a comma never ends up
			// inside a number.
			m_internal_variable = Var.Define(name, (string.Join(",", DefaultValue.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray())));
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}

		ABVariableBase.add(this);
	}

	// -------------------------------------------------------
	public float[] Value
	{
		get
		{
			if (m_value == null)
			{
				// Parse the values on first access
				m_value = parse_values();
			}
			return m_value;
		}
	}

	// -------------------------------------------------------
	private float[] parse_values()
	{
		string value_string = m_internal_variable == null ? null : m_internal_variable.Value;

		// Default to the default value
		float[] final_value = DefaultValue;

		if (!string.IsNullOrEmpty(value_string))
		{
			string[] values = value_string.Split(',');
			final_value = new float[values.Length];
			for (int i = 0; i < values.Length; ++i)
			{
				// Failed items become 0: "1.5,x,2" gives {1.5, 0, 2}.
				if (!float.TryParse(values[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out final_value[i]))
				{
					// Skipping due to invalid array data
				}
			}
		}

		return final_value;
	}

	// -------------------------------------------------------
	private void var_value_changed_listener()
	{
		m_value = parse_values();

		if (m_on_value_changed != null) m_on_value_changed();
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<int> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableArrayInt : ABVariableBase
{
	private Var<string> m_internal_variable;
	private Action m_on_value_changed;

	private int[] m_value;

	// -------------------------------------------------------
	public event Action OnValueChanged
	{
		add
		{
			m_on_value_changed += value;
		}
		remove
		{
			m_on_value_changed -= value;
		}
	}

	// -------------------------------------------------------
	public int[] DefaultValue { get; private set; }

	// -------------------------------------------------------
	public ABVariableArrayInt(string name, int[] default_value)
	{
		// Make sure the test manager is instantiated before we use this object
		Singleton<ABTestManager>.instantiate();

		Name = name;
		DefaultValue = default_value;

		try
		{
			m_internal_variable = Var.Define(name, (string.Join(",", DefaultValue.Select(x => x.ToString()).ToArray())));
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}

		ABVariableBase.add(this);
	}

	// -------------------------------------------------------
	public int[] Value
	{
		get
		{
			if (m_value == null)
			{
				// Parse the values on first access
				m_value = parse_values();
			}
			return m_value;
		}
	}

	// -------------------------------------------------------
	private int[] parse_values()
	{
		string value_string = m_internal_variable == null ? null : m_internal_variable.Value;

		// Default to the default value
		int[] final_value = DefaultValue;

		if (!string.IsNullOrEmpty(value_string))
		{
			string[] values = value_string.Split(',');
			final_value = new int[values.Length];
			for (int i = 0; i < values.Length; ++i)
			{
				// Failed items become 0, so "3,abc,5" gives {3, 0, 5}; numbers outside the int
				// range also fail and become 0.
				if (!int.TryParse(values[i], out final_value[i]))
				{
					// Skipping due to invalid array data
				}
			}
		}

		return final_value;
	}

	// -------------------------------------------------------
	private void var_value_changed_listener()
	{
		m_value = parse_values();

		if (m_on_value_changed != null) m_on_value_changed();
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<string> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableArrayString : ABVariableBase
{
	private Var<string> m_internal_variable;
	private Action m_on_value_changed;

	private string[] m_value;

	// -------------------------------------------------------
	public event Action OnValueChanged
	{
		add
		{
			m_on_value_changed += value;
		}
		remove
		{
			m_on_value_changed -= value;
		}
	}

	// -------------------------------------------------------
	public string[] DefaultValue { get; private set; }

	// -------------------------------------------------------
	public ABVariableArrayString(string name, string[] default_value)
	{
		// Make sure the test manager is instantiated before we use this object
		Singleton<ABTestManager>.instantiate();

		Name = name;
		DefaultValue = default_value;

		try
		{
			// A default element that contains a comma is joined as is, so once parse_values reads
			// that string it comes back as two elements.
			m_internal_variable = Var.Define(name, (string.Join(",", DefaultValue.Select(x => x.ToString()).ToArray())));
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}

		ABVariableBase.add(this);
	}

	// -------------------------------------------------------
	public string[] Value
	{
		get
		{
			if (m_value == null)
			{
				// Parse the values on first access
				m_value = parse_values();
			}
			return m_value;
		}
	}

	// -------------------------------------------------------
	private string[] parse_values()
	{
		string value_string = m_internal_variable == null ? null : m_internal_variable.Value;

		// Default to the default value
		string[] final_value = DefaultValue;

		if (!string.IsNullOrEmpty(value_string))
		{
			// Items are not parsed further and empty ones are kept, so "a,,b" gives three entries
			// with an empty one in the middle.
			final_value = value_string.Split(',');
		}

		return final_value;
	}

	// -------------------------------------------------------
	private void var_value_changed_listener()
	{
		m_value = parse_values();

		if (m_on_value_changed != null) m_on_value_changed();
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<bool> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableBool : ABVariable<bool>
{
	// -------------------------------------------------------
	public ABVariableBool(string name, bool default_value) : base(name, default_value)
	{
		try
		{
			// If Define throws, the wrapper stays registered and Value returns default_value
			// through the base getter.
			m_internal_variable = Var.Define(name, default_value);
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<float> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableFloat : ABVariable<float>
{
	/// <summary>
	/// Optional inclusive bounds; null leaves that side unchecked.
	/// </summary>
	private float? m_min;
	private float? m_max;

	// -------------------------------------------------------
	public ABVariableFloat(string name, float default_value, float? min = null, float? max = null) : base(name, default_value)
	{
		try
		{
			m_internal_variable = Var.Define(name, default_value);
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}

		// The bounds are stored after the service variable is defined and are read only by the
		// Value getter, so they apply on every read.
		m_min = min;
		m_max = max;
	}

	// -------------------------------------------------------
	public override float Value
	{
		// An out-of-range remote value is replaced by the default, not clamped: with min 0, max 10
		// and default 5, a remote 15 gives 5 and a remote 10 gives 10.
		get
		{
			// Value must be within the defined range
			if (m_min.HasValue && base.Value < m_min.Value) return DefaultValue;
			if (m_max.HasValue && base.Value > m_max.Value) return DefaultValue;

			return base.Value;
		}
	}

	// -------------------------------------------------------
	public override string ToString()
	{
		// Appends the bounds to the base description, printing None for an unset side.
		return base.ToString() + string.Format("\nMin Value: {0}\nMax Value: {1}",
			m_min.HasValue ? m_min.Value.ToString() : "None",
			m_max.HasValue ? m_max.Value.ToString() : "None");
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<int> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableInt : ABVariable<int>
{
	private int? m_min;
	private int? m_max;

	// -------------------------------------------------------
	public ABVariableInt(string name, int default_value, int? min = null, int? max = null) : base(name, default_value)
	{
		try
		{
			m_internal_variable = Var.Define(name, default_value);
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}

		m_min = min;
		m_max = max;
	}

	// -------------------------------------------------------
	public override int Value
	{
		// With min 1 and no max, a remote 0 gives DefaultValue while any value of 1 or more passes
		// through; the default itself is never checked against the bounds.
		get
		{
			// Value must be within the defined range
			if (m_min.HasValue && base.Value < m_min.Value) return DefaultValue;
			if (m_max.HasValue && base.Value > m_max.Value) return DefaultValue;

			return base.Value;
		}
	}

	// -------------------------------------------------------
	public override string ToString()
	{
		return base.ToString() + string.Format("\nMin Value: {0}\nMax Value: {1}",
			m_min.HasValue ? m_min.Value.ToString() : "None",
			m_max.HasValue ? m_max.Value.ToString() : "None");
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<string> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableString : ABVariable<string>
{
	// -------------------------------------------------------
	public ABVariableString(string name, string default_value) : base(name, default_value)
	{
		try
		{
			// As with the other scalar wrappers, a failed definition is swallowed and Value then
			// returns default_value.
			m_internal_variable = Var.Define(name, default_value);
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}
	}
}

/// <summary>
/// Custom wrapper class for leanplum's Var<Dictionary<string, object>> system.
/// This not only allows us to manage updates outside of our
/// project, but also allows us to do burger-specific
/// convenience things like make any T[] serialized
/// as a string.
/// </summary>
// -------------------------------------------------------
public class ABVariableDictionary : ABVariable<Dictionary<string, object>>
{
	// -------------------------------------------------------
	public ABVariableDictionary(string name, Dictionary<string, object> default_value) : base(name, default_value)
	{
		try
		{
			m_internal_variable = Var.Define(name, default_value);
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch (Exception)
		{
		}
	}

	// -------------------------------------------------------
	protected override void var_value_changed_listener()
	{
		// Adds nothing to the base listener, which raises OnValueChanged.
		base.var_value_changed_listener();
	}
}
