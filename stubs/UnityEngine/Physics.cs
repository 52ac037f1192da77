// Stand-ins for Unity's 3D Physics raycasts (axis-aligned BoxColliders), Ray, RaycastHit and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.SceneGameObjects(false))
			{
				if (((1 << (go.layer & 31)) & layerMask) == 0)
				{
					continue;
				}
				foreach (BoxCollider box in go.GetComponents<BoxCollider>())
				{
					if (!box.enabled)
					{
						continue;
					}
					float d;
					if (HitBox(box, origin, direction.normalized, maxDistance, out d) && (!found || d < hitInfo.distance))
					{
						found = true;
						hitInfo.distance = d;
						hitInfo.point = origin + direction.normalized * d;
						hitInfo.collider = box;
					}
				}
			}
			return found;
		}

		// The slab test against the box's world rectangle (center and size scaled, rotation ignored).
		static bool HitBox(BoxCollider box, Vector3 o, Vector3 d, float maxDistance, out float distance)
		{
			Transform t = box.transform;
			Vector3 c = t.TransformPoint(box.center);
			Vector3 s = Vector3.Scale(box.size, t.lossyScale);
			float[] origin = { o.x, o.y, o.z };
			float[] dir = { d.x, d.y, d.z };
			float[] min = { c.x - Math.Abs(s.x) / 2f, c.y - Math.Abs(s.y) / 2f, c.z - Math.Abs(s.z) / 2f };
			float[] max = { c.x + Math.Abs(s.x) / 2f, c.y + Math.Abs(s.y) / 2f, c.z + Math.Abs(s.z) / 2f };
			// Starting near at 0 means a ray whose origin lies inside a box hits that box at
			// distance 0, with the hit point at the origin, whereas Unity's Physics.Raycast does
			// not detect colliders that the ray starts inside.
			float near = 0f;
			float far = maxDistance;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-8f)
				{
					if (origin[i] < min[i] || origin[i] > max[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (min[i] - origin[i]) / dir[i];
				float t2 = (max[i] - origin[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			distance = near;
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			// The project's own layers.
			names[8] = "Puzzle";
			names[9] = "Ally";
			names[10] = "Enemy";
			names[11] = "AttackColliderAlly";
			names[12] = "AttackColliderEnemy";
			names[13] = "Field";
		}

		int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m)
		{
			return m.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.mask = intVal;
			return m;
		}

		// A layer name not known yet gets the next free user layer, so every name the code asks for exists.
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
			{
				if (names[i] == layerName)
				{
					return i;
				}
			}
			// Unity returns -1 for any name missing from the project's layer settings; this stub
			// returns -1 only once layers 8 to 31 are all named.
			for (int i = 8; i < 32; i++)
			{
				if (names[i] == null)
				{
					names[i] = layerName;
					return i;
				}
			}
			return -1;
		}
	}
}
