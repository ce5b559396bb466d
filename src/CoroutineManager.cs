/*
 * Keeps a pool of CoroutineComponent instances on one persistent game object and gives each
 * started coroutine to a free component, keyed by caller object and coroutine name. A component
 * leaves the free queue when start_coroutine assigns it. It returns when it reports back through
 * on_coroutine_complete, which also drops its key. The pool only grows. Instance finds, loads or
 * creates the object on first use and keeps it across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CoroutineManager : MonoBehaviour
{
#region Constants
	public const string COROUTINE_MANAGER_NAME = "GlobalCoroutineManager";
	public const string COROUTINE_MANAGER_ASSET_DIRECTORY = "Assets/Resources";
	public const string COROUTINE_MANAGER_ASSET_PATH = "Assets/Resources/GlobalCoroutineManager.prefab";
	public const int NUM_COROUTINE_SLOTS = 40;
#endregion

#region members
	private struct CoroutineInfoKey
	{
		public object m_owner;
		public string m_coroutine_name;

		public CoroutineInfoKey(object owner, string coroutine_name)
		{
			m_owner = owner;
			m_coroutine_name = coroutine_name;
		}
	}

	private class CoroutineInfoKeyComparer : IEqualityComparer<CoroutineInfoKey>
	{
		public bool Equals(CoroutineInfoKey key1, CoroutineInfoKey key2)
		{
			// Owners are compared with object ==, so two different owners can each run a coroutine
			// with the same name; names compare by value.
			if(key1.m_owner == key2.m_owner && key1.m_coroutine_name == key2.m_coroutine_name)
			{
				return true;
			}
			return false;
		}

		public int GetHashCode(CoroutineInfoKey key)
		{
			return (key.m_owner.GetHashCode() ^ key.m_coroutine_name.GetHashCode()).GetHashCode();
		}
	}

	//components that are not running a coroutine
	private Queue<CoroutineComponent> m_available_coroutines;

	//components that are running a coroutine, by owner and coroutine name
	private Dictionary<CoroutineInfoKey, CoroutineComponent> m_info_to_component = new Dictionary<CoroutineInfoKey, CoroutineComponent>();

	private static CoroutineManager s_instance = null;
#endregion

#region Properties
	public static CoroutineManager Instance
	{
		get
		{
			// Lookup order: an existing scene object named COROUTINE_MANAGER_NAME, otherwise a
			// copy of the Resources asset with that name. The manager component is added if the
			// object lacks one.
			if(s_instance == null)
			{
				GameObject manager_object = GameObject.Find(COROUTINE_MANAGER_NAME);
				if(manager_object == null)
				{
					UnityEngine.Object prefab = Resources.Load(COROUTINE_MANAGER_NAME);
					manager_object = UnityEngine.Object.Instantiate(prefab) as GameObject;
					manager_object.name = COROUTINE_MANAGER_NAME;
				}

				s_instance = manager_object.GetComponent<CoroutineManager>();
				if(s_instance == null)
				{
					s_instance = manager_object.AddComponent<CoroutineManager>();
				}

				UnityEngine.Object.DontDestroyOnLoad(manager_object);
			}
			return s_instance;
		}
	}
#endregion

	private void Awake()
	{
		// Fills the free queue with every CoroutineComponent already attached to this object
		// before any coroutine starts.
		m_available_coroutines = new Queue<CoroutineComponent>(GetComponents<CoroutineComponent>());
	}

	public bool start_coroutine(object calling_object, string coroutine_name, IEnumerator coroutine_return_value)
	{
		CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
		// A second start with the same owner and name is refused while the first is still
		// registered. It returns false and leaves the pool untouched.
		if(m_info_to_component.ContainsKey(key))
		{
			log_error_internal("start_coroutine was already running coroutine " + coroutine_name);
			return false;
		}

		//add another component when all are in use
		if(m_available_coroutines.Count == 0)
		{
			m_available_coroutines.Enqueue(gameObject.AddComponent<CoroutineComponent>());
		}

		CoroutineComponent component = m_available_coroutines.Dequeue();
		// The key is registered before the component starts, so a coroutine that finishes at once
		// still finds its entry in on_coroutine_complete.
		m_info_to_component.Add(new CoroutineInfoKey(calling_object, coroutine_name), component);
		return component.start_coroutine(calling_object, coroutine_name, coroutine_return_value);
	}

	public void stop_coroutine(object calling_object, string coroutine_name)
	{
		CoroutineComponent component = null;
		CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
		if(!m_info_to_component.TryGetValue(key, out component))
		{
			log_debug_internal("Coroutine " + coroutine_name + " was not present in the dictionary when it was stopped");
			return;
		}

		component.stop_coroutine();
	}

	public void on_coroutine_complete(CoroutineComponent component)
	{
		bool removed = m_info_to_component.Remove(new CoroutineInfoKey(component.CallingObject, component.CoroutineName));
		if(!removed)
		{
			log_error_internal("CoroutineComponent " + component.CoroutineName + " was not present in the dictionary upon removal");
		}

		// The component goes back to the queue even when its key was missing, so it can be reused
		// either way.
		m_available_coroutines.Enqueue(component);
	}

	public void stop_all_coroutines()
	{
		//stopping a coroutine removes it from the dictionary, so restart the enumeration each time
		while(m_info_to_component.Count > 0)
		{
			foreach(KeyValuePair<CoroutineInfoKey, CoroutineComponent> pair in m_info_to_component)
			{
				pair.Value.stop_coroutine();
				break;
			}
		}
	}

	private void log_debug_internal(string message)
	{
	}

	private void log_error_internal(string message)
	{
	}
}
