/*
 * Stand-in for the Unity engine (not Unity itself): objects, game objects, components, the
 * MonoBehaviour life cycle and coroutines, with only what the project's scripts call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;

		public string name { get; set; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool a_null = ReferenceEquals(a, null) || a.m_destroyed;
			bool b_null = ReferenceEquals(b, null) || b.m_destroyed;
			if (a_null || b_null)
				return a_null && b_null;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public static Object Instantiate(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");

			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			GameObject game_object = obj as GameObject;
			if (game_object != null)
			{
				foreach (Component component in game_object.m_components.ToList())
					Destroy(component);
				GameObject.s_live.Remove(game_object);
			}

			Component destroyed_component = obj as Component;
			if (destroyed_component != null && destroyed_component.gameObject != null)
				destroyed_component.gameObject.m_components.Remove(destroyed_component);

			if (obj != null)
				obj.m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject game_object in GameObject.s_live)
			{
				T found = game_object.GetComponent<T>();
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> s_live = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			s_live.Add(this);
		}

		public static GameObject Find(string name)
		{
			return s_live.Find(x => x.name == name);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Awake runs at once, as in Unity.
		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.name = name;
			component.gameObject = this;
			m_components.Add(component);
			component.invoke("Awake", null, false);
			return component;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return m_components.OfType<T>().ToArray();
		}

		public void SendMessage(string method_name)
		{
			SendMessage(method_name, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string method_name, object value)
		{
			SendMessage(method_name, value, SendMessageOptions.RequireReceiver);
		}

		// Calls the named method, public or not, on every component that has it.
		public void SendMessage(string method_name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component component in m_components.ToList())
				received |= component.invoke(method_name, value, true);

			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method_name + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		internal bool invoke(string method_name, object value, bool pass_value)
		{
			for (Type type = GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == method_name && m.GetParameters().Length <= 1);
				if (method == null)
					continue;

				object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { pass_value ? value : null };
				method.Invoke(this, arguments);
				return true;
			}
			return false;
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
		internal List<Coroutine> m_coroutines = new List<Coroutine>();

		// Runs the coroutine to its first yield at once, as Unity does; the frames step the rest.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			m_coroutines.Add(coroutine);
			coroutine.step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in m_coroutines)
				coroutine.m_done = true;
			m_coroutines.Clear();
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = type.Name;
			return instance;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		private MonoBehaviour m_owner;
		private IEnumerator m_routine;
		private double m_resume_time;
		private Coroutine m_waiting_for;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		internal bool is_waiting()
		{
			return Time.s_time < m_resume_time || (m_waiting_for != null && !m_waiting_for.m_done);
		}

		// Moves the routine to its next yield; an exception is logged and ends it, as in Unity.
		internal void step()
		{
			if (m_done)
				return;

			bool has_more;
			try
			{
				has_more = m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				has_more = false;
			}

			if (!has_more)
			{
				m_done = true;
				m_owner.m_coroutines.Remove(this);
				return;
			}

			object current = m_routine.Current;
			m_waiting_for = current as Coroutine;
			WaitForSeconds wait = current as WaitForSeconds;
			m_resume_time = wait != null ? Time.s_time + wait.m_seconds : 0;
		}
	}
}
