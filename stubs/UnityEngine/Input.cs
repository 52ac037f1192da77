// Stand-in for Unity's UnityEngine.Input: the state the host sets (Engine.SetMouse, Engine.SetKey), read by scripts.
// Presses and releases count in the frame that follows the host's change.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 hostMouse = Vector3.zero;
		static bool hostButton;
		static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();

		static Vector3 mouse = Vector3.zero;
		static Vector3 lastMouse = Vector3.zero;
		static bool button;
		static bool buttonDown;
		static bool buttonUp;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		internal static void SetMouse(Vector3 position, bool down)
		{
			hostMouse = position;
			hostButton = down;
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				hostKeys.Add(key);
			}
			else
			{
				hostKeys.Remove(key);
			}
		}

		// Takes the host's state for the new frame.
		internal static void BeginFrame()
		{
			lastMouse = mouse;
			mouse = hostMouse;
			buttonDown = hostButton && !button;
			buttonUp = !hostButton && button;
			button = hostButton;
			HashSet<KeyCode> now = new HashSet<KeyCode>(hostKeys);
			keysDown = new HashSet<KeyCode>();
			keysUp = new HashSet<KeyCode>();
			foreach (KeyCode k in now)
			{
				if (!keys.Contains(k))
				{
					keysDown.Add(k);
				}
			}
			foreach (KeyCode k in keys)
			{
				if (!now.Contains(k))
				{
					keysUp.Add(k);
				}
			}
			keys = now;
		}

		internal static void ResetState()
		{
			hostMouse = Vector3.zero;
			hostButton = false;
			hostKeys.Clear();
			mouse = Vector3.zero;
			lastMouse = Vector3.zero;
			button = false;
			buttonDown = false;
			buttonUp = false;
			keys = new HashSet<KeyCode>();
			keysDown = new HashSet<KeyCode>();
			keysUp = new HashSet<KeyCode>();
		}

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool anyKey
		{
			get { return keys.Count > 0 || button; }
		}

		public static bool anyKeyDown
		{
			get { return keysDown.Count > 0 || buttonDown; }
		}

		// The mouse seen as one finger.
		public static int touchCount
		{
			// Unity counts only real touches here, so a mouse gives 0 there; this stub reports one
			// touch while the button is held and in the frame it is released.
			get { return button || buttonUp ? 1 : 0; }
		}

		public static Touch GetTouch(int index)
		{
			// The index is ignored in this stub, while Unity throws for an index that has no
			// touch.
			Touch t = new Touch();
			t.fingerId = 0;
			t.position = new Vector2(mouse.x, mouse.y);
			t.deltaPosition = new Vector2(mouse.x - lastMouse.x, mouse.y - lastMouse.y);
			t.deltaTime = Time.deltaTime;
			t.tapCount = 1;
			if (buttonDown)
			{
				t.phase = TouchPhase.Began;
			}
			else if (buttonUp)
			{
				t.phase = TouchPhase.Ended;
			}
			else if (mouse.x != lastMouse.x || mouse.y != lastMouse.y)
			{
				t.phase = TouchPhase.Moved;
			}
			else
			{
				t.phase = TouchPhase.Stationary;
			}
			return t;
		}

		public static Touch[] touches
		{
			get { return touchCount == 0 ? new Touch[0] : new Touch[] { GetTouch(0) }; }
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
	}

	public enum KeyCode
	{
		Escape = 27,
		A = 97,
		D = 100,
		R = 114,
		RightArrow = 275,
		LeftArrow = 276,
	}
}
