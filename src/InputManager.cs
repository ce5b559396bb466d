using System.Collections.Generic;
using UnityEngine;

public struct TouchResult
{
	public Vector2 ScreenTouchPosition;
	public TouchPhase Phase;
}

public interface IInputLayer
{
	// Returns false to keep the touches from the layers below.
	bool should_continue_processing(List<TouchResult> touches);
}

// Each frame hands the engine's touches to the input layers, last added first.
public class InputManager : MonoBehaviour
{
	private const string MANAGER_OBJECT_NAME = "InputManager";

	private static InputManager s_instance = null;
	private List<IInputLayer> m_layers = new List<IInputLayer>();

	private static InputManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject manager_object = new GameObject(MANAGER_OBJECT_NAME);
				s_instance = manager_object.AddComponent<InputManager>();
				DontDestroyOnLoad(manager_object);
			}
			return s_instance;
		}
	}

	public static void add_input_layer(IInputLayer layer)
	{
		Instance.m_layers.Add(layer);
	}

	public static void remove_input_layer(IInputLayer layer)
	{
		Instance.m_layers.Remove(layer);
	}

	private void Update()
	{
		List<TouchResult> touches = new List<TouchResult>();
		foreach (Touch touch in Input.touches)
		{
			touches.Add(new TouchResult { ScreenTouchPosition = touch.position, Phase = touch.phase });
		}

		for (int i = m_layers.Count - 1; i >= 0; --i)
		{
			if (!m_layers[i].should_continue_processing(touches))
			{
				break;
			}
		}
	}
}
