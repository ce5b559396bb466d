/*
 * Stand-in for the Android device side of the Unity engine: each call to the Java plugins is
 * printed and answered with a default value.
 */
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private string m_class_name;

		public AndroidJavaObject(string class_name)
		{
			m_class_name = class_name;
		}

		public void Call(string method_name, params object[] args)
		{
			log(method_name, args);
		}

		public T CallStatic<T>(string method_name, params object[] args)
		{
			log(method_name, args);
			return answer<T>();
		}

		public void Dispose()
		{
		}

		private T answer<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(m_class_name);
			return default(T);
		}

		private void log(string method_name, object[] args)
		{
			Debug.Log("[device] " + m_class_name + "." + method_name + "(" + string.Join(", ", args.Select(x => Convert.ToString(x))) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string class_name) : base(class_name)
		{
		}
	}
}
