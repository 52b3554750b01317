// Stand-in for UnityEngine.Transform: the hierarchy, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> Children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, _parent))
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			_parent?.Children.Remove(this);
			_parent = newParent;
			_parent?.Children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				foreach (Transform t in SelfAndDescendants().ToList())
				{
					if (wasActive)
					{
						t.gameObject.Deactivated();
					}
					else if (t.gameObject.activeInHierarchy)
					{
						t.gameObject.Activated();
					}
				}
			}
		}

		static Vector3 Multiply(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return Children.Count; }
		}

		public int GetChildCount()
		{
			return Children.Count;
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, not the
			// UnityException that Unity throws.
			return Children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return Children.ToList().GetEnumerator();
		}

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in Children.ToList())
			{
				foreach (Transform t in child.SelfAndDescendants())
				{
					yield return t;
				}
			}
		}

		// A path of child names separated by '/'.
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current.Children.FirstOrDefault(c => c.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Multiply(_parent.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = localPosition + localRotation * Multiply(localScale, point);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
			Vector3 local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Divide(local.x, localScale.x), Divide(local.y, localScale.y), Divide(local.z, localScale.z));
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			// relativeTo is ignored, so the step is always taken along this transform's own
			// rotated axes, which is what Unity does for Space.Self.
			position += rotation * translation;
		}

		public void Rotate(float x, float y, float z)
		{
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}

		internal override void DestroyNow()
		{
			if (gameObject._destroyed)
			{
				base.DestroyNow();
			}
			else
			{
				// Unity refuses to destroy a Transform on its own and logs an error. This stub
				// destroys the whole GameObject instead.
				gameObject.DestroyNow();
			}
		}
	}

	public enum Space
	{
		Self
	}
}
