/*
 * Stand-in for the Unity engine: value types, input, screen, a renderer that draws nothing,
 * and the attributes the scripts use.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public bool Contains(Vector2 point)
		{
			return point.x >= Math.Min(x, x + width) && point.x < Math.Max(x, x + width)
				&& point.y >= Math.Min(y, y + height) && point.y < Math.Max(y, y + height);
		}
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
	}

	// Named by the scripts' using alias.
	public static class Random
	{
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// The touches the host injected for this frame.
	public static class Input
	{
		internal static List<Touch> s_touches = new List<Touch>();

		public static Touch[] touches
		{
			get { return s_touches.ToArray(); }
		}
	}

	public static class GL
	{
		public static void PushMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void PopMatrix() { }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screen_rect, Texture texture, Rect source_rect, int left_border, int right_border, int top_border, int bottom_border) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}
}
