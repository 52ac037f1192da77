// Stand-in for Unity's UnityEngine.Transform: the hierarchy, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 ownLocalPosition = Vector3.zero;
		Quaternion ownLocalRotation = Quaternion.identity;
		Vector3 ownLocalScale = Vector3.one;

		internal Transform()
		{
		}

		public bool hasChanged { get; set; }

		// Hierarchy

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentTransform))
			{
				return;
			}
			for (Transform t = p; t != null; t = t.parentTransform)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: " + name + " can't be a child of itself");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ownLocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			hasChanged = true;
			Engine.ParentChanged(gameObject, wasActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null)
				{
					t = t.parentTransform;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform found = null;
				foreach (Transform c in t.children)
				{
					if (c.name == part)
					{
						found = c;
						break;
					}
				}
				if (found == null)
				{
					return null;
				}
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// Local values

		public Vector3 localPosition
		{
			get { return ownLocalPosition; }
			set { ownLocalPosition = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return ownLocalRotation; }
			set { ownLocalRotation = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return ownLocalScale; }
			set { ownLocalScale = value; hasChanged = true; }
		}

		public Vector3 localEulerAngles
		{
			get { return ownLocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// World values

		public Vector3 position
		{
			get { return parentTransform == null ? ownLocalPosition : parentTransform.TransformPoint(ownLocalPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? ownLocalRotation : parentTransform.rotation * ownLocalRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Scales multiply axis by axis and ignore the parent's rotation here, unlike Unity,
			// whose lossyScale also folds in rotation and skew.
			get { return parentTransform == null ? ownLocalScale : Vector3.Scale(parentTransform.lossyScale, ownLocalScale); }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1f, 0f, 0f); }
		}

		public Vector3 up
		{
			get { return rotation * new Vector3(0f, 1f, 0f); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = ownLocalRotation * Vector3.Scale(ownLocalScale, p) + ownLocalPosition;
			return parentTransform == null ? v : parentTransform.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			v = Quaternion.Inverse(ownLocalRotation) * (v - ownLocalPosition);
			return new Vector3(Div(v.x, ownLocalScale.x), Div(v.y, ownLocalScale.y), Div(v.z, ownLocalScale.z));
		}

		// A division that gives 0 for a zero scale.
		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
