// The engine stand-in's host side: 2D trigger overlaps between BoxCollider2Ds, checked once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		class Contact
		{
			public BoxCollider2D a;
			public BoxCollider2D b;
		}

		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		static bool ColliderLive(BoxCollider2D c)
		{
			return !c.destroyed && c.enabledFlag && c.owner != null && !c.owner.isAsset && c.owner.activeInHierarchy;
		}

		// World rectangle: position + offset, size scaled by lossyScale, axis-aligned.
		static void WorldBox(BoxCollider2D c, out float minX, out float minY, out float maxX, out float maxY)
		{
			// Rotation is left out of this box, while Unity's BoxCollider2D turns with its
			// transform's rotation.
			Transform t = c.transform;
			Vector3 scale = t.lossyScale;
			Vector3 center = t.position + new Vector3(c.offset.x * scale.x, c.offset.y * scale.y, 0f);
			float hw = Math.Abs(c.size.x * scale.x) * 0.5f;
			float hh = Math.Abs(c.size.y * scale.y) * 0.5f;
			minX = center.x - hw;
			maxX = center.x + hw;
			minY = center.y - hh;
			maxY = center.y + hh;
		}

		static void CheckTriggers()
		{
			List<BoxCollider2D> live = new List<BoxCollider2D>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || go.isAsset)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					BoxCollider2D box = c as BoxCollider2D;
					if (box != null && ColliderLive(box))
					{
						live.Add(box);
					}
				}
			}
			int n = live.Count;
			float[] x0 = new float[n], y0 = new float[n], x1 = new float[n], y1 = new float[n];
			for (int i = 0; i < n; i++)
			{
				WorldBox(live[i], out x0[i], out y0[i], out x1[i], out y1[i]);
			}
			HashSet<long> seen = new HashSet<long>();
			List<Contact> events = new List<Contact>();
			List<int> kinds = new List<int>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					BoxCollider2D a = live[i];
					BoxCollider2D b = live[j];
					// This stub pairs any two live boxes when one of them is a trigger, while
					// Unity sends 2D trigger messages only when at least one of the two objects
					// has a Rigidbody2D.
					if (!a.isTrigger && !b.isTrigger)
					{
						continue;
					}
					if (ReferenceEquals(a.owner, b.owner))
					{
						continue;
					}
					if (Physics2D.GetIgnoreLayerCollision(a.owner.layer & 31, b.owner.layer & 31))
					{
						continue;
					}
					if (x0[i] > x1[j] || x0[j] > x1[i] || y0[i] > y1[j] || y0[j] > y1[i])
					{
						continue;
					}
					long key = PairKey(a, b);
					seen.Add(key);
					Contact contact;
					if (!contacts.TryGetValue(key, out contact))
					{
						contact = new Contact { a = a, b = b };
						contacts[key] = contact;
						events.Add(contact);
						kinds.Add(0);
					}
					else
					{
						events.Add(contact);
						kinds.Add(1);
					}
				}
			}
			List<long> ended = new List<long>();
			foreach (KeyValuePair<long, Contact> kv in contacts)
			{
				if (!seen.Contains(kv.Key))
				{
					ended.Add(kv.Key);
				}
			}
			ended.Sort();
			foreach (long key in ended)
			{
				events.Add(contacts[key]);
				kinds.Add(2);
				contacts.Remove(key);
			}
			string[] names = { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" };
			for (int i = 0; i < events.Count; i++)
			{
				Contact c = events[i];
				SendTrigger(c.a, c.b, names[kinds[i]]);
				SendTrigger(c.b, c.a, names[kinds[i]]);
			}
		}

		static long PairKey(Object a, Object b)
		{
			long x = a.GetInstanceID();
			long y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		// Trigger messages reach every script of the object, disabled ones too, as in Unity.
		static void SendTrigger(BoxCollider2D self, BoxCollider2D other, string message)
		{
			if (self.destroyed || self.owner == null || self.owner.destroyed)
			{
				return;
			}
			foreach (Component c in self.owner.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.awoken)
				{
					continue;
				}
				System.Reflection.MethodInfo m = FindMessage(mb.GetType(), message);
				if (m != null)
				{
					Call(mb, m, m.GetParameters().Length == 1 ? new object[] { other } : null);
				}
			}
		}
	}
}
