using System;
using UnityEngine;

// Hands the engine's frame to plain classes: on_unity_update_event is raised every frame with the
// frame's time.
public class UnityEventManager : MonoBehaviour
{
	private const string MANAGER_OBJECT_NAME = "UnityEventManager";

	private static UnityEventManager s_instance = null;

	public event Action<float> on_unity_update_event = null;

	public static UnityEventManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject manager_object = new GameObject(MANAGER_OBJECT_NAME);
				s_instance = manager_object.AddComponent<UnityEventManager>();
				DontDestroyOnLoad(manager_object);
			}
			return s_instance;
		}
	}

	private void Update()
	{
		if (on_unity_update_event != null)
		{
			on_unity_update_event(Time.deltaTime);
		}
	}
}
