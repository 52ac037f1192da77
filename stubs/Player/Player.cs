// The player: the host's part (what Unity's player does on a device). It starts the engine stand-in, loads the
// game's first scene (or the one named on the command line, as the editor plays the open scene) and runs frames,
// taking the device's part from standard input, one command a line:
//   tap PATH             a tap on the object at that hierarchy path (NGUI's OnPress, OnClick)
//   press PATH           a finger down on the object (Unity's OnMouseDown, NGUI's OnPress(true))
//   drag DX DY           the finger moves by that offset (OnMouseDrag, NGUI's OnDrag)
//   release [PATH]       the finger lifts, over PATH if named (OnMouseUp, NGUI's OnPress(false) and OnClick)
//   type TEXT            the keyboard types TEXT into the input field last tapped
//   wait SECONDS         lets simulated seconds pass
//   back                 the device's back key (KeyCode.Escape) goes down and up
//   print [PATH]         prints the hierarchy with each label's text and each sprite's name
//   quit
// Where several objects there share a name, print numbers them and shows each one's position; a path step "Name#N"
// is the N-th of them (from 1), so each one (every cube on the board) can be pressed. A numbered first step counts
// the scene's roots.
// A finger's move is seen by Input from the next frame, so each one lets a frame pass before its messages.
// With no more input it runs frames in real time until the game quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player
{
	static GameObject pressed;
	static Vector3 finger;

	public static int Main(string[] args)
	{
		Boot(args.Length > 0 ? args[0] : "title");
		if (Run(Console.In, Console.Out))
		{
			while (!Engine.quitRequested)
			{
				Engine.Step();
				Thread.Sleep(33);
			}
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>Joins the engine to the game's scene and prefab builders and loads the first scene.</summary>
	public static void Boot(string scene)
	{
		Engine.sceneBuilder = Scenes.Build;
		Engine.prefabBuilder = Prefabs.Build;
		Application.LoadLevel(scene);
		Engine.Step();
	}

	/// <summary>Carries out the commands; true when the input ran out before a quit.</summary>
	public static bool Run(TextReader input, TextWriter output)
	{
		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			try
			{
				if (!Command(line, output))
				{
					return false;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + e.Message);
			}
			output.Flush();
		}
		return !Engine.quitRequested;
	}

	static bool Command(string line, TextWriter output)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
		case "tap":
			if (!UICamera.Tap(Require(rest)))
			{
				output.WriteLine("cannot tap " + rest);
			}
			Engine.Step();
			break;
		case "press":
			pressed = Require(rest);
			finger = pressed.transform.position;
			Engine.SetMouse(finger, true);
			Engine.Step();
			pressed.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			UICamera.Press(pressed);
			Engine.Step();
			break;
		case "drag":
			{
				string[] d = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				Vector2 delta = new Vector2(float.Parse(d[0]), float.Parse(d[1]));
				finger += new Vector3(delta.x, delta.y, 0f);
				Engine.SetMouse(finger, true);
				Engine.Step();
				if (pressed != null)
				{
					pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
					UICamera.Drag(delta);
				}
				Engine.Step();
				break;
			}
		case "release":
			{
				GameObject over = rest.Length > 0 ? Require(rest) : pressed;
				Engine.SetMouse(finger, false);
				Engine.Step();
				if (pressed != null)
				{
					pressed.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
					UICamera.Release(over);
					if (over == pressed)
					{
						UICamera.Notify(pressed, "OnClick", null);
					}
				}
				pressed = null;
				Engine.Step();
				break;
			}
		case "type":
			if (UIInput.selection == null)
			{
				output.WriteLine("no input field to type into");
			}
			else
			{
				UIInput.selection.value += rest;
			}
			Engine.Step();
			break;
		case "wait":
			Engine.Run(float.Parse(rest));
			break;
		case "back":
			Engine.SetKey(KeyCode.Escape, true);
			Engine.Step();
			Engine.SetKey(KeyCode.Escape, false);
			Engine.Step();
			break;
		case "print":
			if (rest.Length > 0)
			{
				Print(Require(rest).transform, 0, output);
			}
			else
			{
				output.WriteLine("scene " + Application.loadedLevelName);
				foreach (GameObject root in Engine.RootObjects())
				{
					Print(root.transform, 0, output);
				}
			}
			break;
		case "quit":
			return false;
		default:
			output.WriteLine("unknown command: " + words[0]);
			break;
		}
		return true;
	}

	static GameObject Require(string path)
	{
		GameObject go = path.IndexOf('#') < 0 ? GameObject.Find(path) : FindNumbered(path.Trim('/').Split('/'));
		if (go == null)
		{
			throw new ArgumentException("no active object at " + path);
		}
		return go;
	}

	// The steps before the first numbered one are found as GameObject.Find finds them; an unnumbered step after it
	// takes the first active object of that name.
	static GameObject FindNumbered(string[] steps)
	{
		int first = Array.FindIndex(steps, s => s.IndexOf('#') >= 0);
		IEnumerable level = Roots();
		if (first > 0)
		{
			GameObject start = GameObject.Find(string.Join("/", steps, 0, first));
			if (start == null)
			{
				return null;
			}
			level = start.transform;
		}
		Transform found = null;
		for (int i = first; i < steps.Length; i++)
		{
			int mark = steps[i].LastIndexOf('#');
			string name = mark < 0 ? steps[i] : steps[i].Substring(0, mark);
			int number = mark < 0 ? 0 : int.Parse(steps[i].Substring(mark + 1));
			found = null;
			foreach (Transform t in level)
			{
				if (t.name == name && (number == 0 ? t.gameObject.activeSelf : --number == 0))
				{
					found = t;
					break;
				}
			}
			if (found == null)
			{
				return null;
			}
			level = found;
		}
		return found.gameObject.activeInHierarchy ? found.gameObject : null;
	}

	static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		foreach (GameObject root in Engine.RootObjects())
		{
			roots.Add(root.transform);
		}
		return roots;
	}

	static void Print(Transform t, int depth, TextWriter output)
	{
		StringBuilder line = new StringBuilder();
		line.Append(' ', depth * 2).Append(t.name);
		int number = 0;
		int count = 0;
		foreach (Transform sibling in t.parent != null ? (IEnumerable)t.parent : Roots())
		{
			if (sibling.name == t.name)
			{
				count++;
				number = sibling == t ? count : number;
			}
		}
		if (count > 1)
		{
			line.Append('#').Append(number);
		}
		if (!t.gameObject.activeSelf)
		{
			line.Append(" (inactive)");
		}
		UILabel label = t.GetComponent<UILabel>();
		if (label != null)
		{
			line.Append(" [label \"").Append(label.text).Append("\"]");
		}
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null)
		{
			line.Append(" [sprite ").Append(sprite.spriteName).Append("]");
		}
		tk2dSprite sprite2d = t.GetComponent<tk2dSprite>();
		if (sprite2d != null)
		{
			line.Append(" [sprite ").Append(sprite2d.CurrentSprite != null ? sprite2d.CurrentSprite.name : "").Append("]");
		}
		tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
		if (text != null)
		{
			line.Append(" [text \"").Append(text.text).Append("\"]");
		}
		if (count > 1)
		{
			line.Append(" at (").Append(t.position.x.ToString("0.#")).Append(", ").Append(t.position.y.ToString("0.#")).Append(")");
		}
		output.WriteLine(line.ToString());
		foreach (Transform child in t)
		{
			Print(child, depth + 1, output);
		}
	}
}
