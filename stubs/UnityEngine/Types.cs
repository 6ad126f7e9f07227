// Stand-in for Unity's value types, input, GUI and random numbers: not Unity, only the members the
// game's scripts call; the host sets the input for each frame and reads the GUI labels.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public record struct Color(float r, float g, float b, float a) {
		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static KeyCode? keyDown;

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => keyDown == key;
	}

	public static class GUI {
		// The labels of this frame's OnGUI, for the host to show.
		public static readonly List<string> labels = new List<string>();

		public static void Box(Rect position, string text) {
			labels.Add(text);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}
}
