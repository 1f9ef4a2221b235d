// Stand-in for Unity's Transform (UnityEngine): local pose, parent and children, the world pose by real math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = Quaternion.Normalize(value); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.parentTransform != null)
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

		public Vector3 position
		{
			get { return (object)parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRotation = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		// Sets the parent; worldPositionStays keeps the world pose, as the parent setter does.
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if ((object)newParent == parentTransform)
			{
				return;
			}
			for (Transform t = newParent; (object)t != null; t = t.parentTransform)
			{
				if (t == (object)this)
				{
					Debug.LogError("A transform can't be its own ancestor");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if ((object)parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if ((object)newParent != null)
			{
				newParent.children.Add(this);
				if (newParent.gameObject.prefab)
				{
					MarkPrefab(this);
				}
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = (object)newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (isActive && !wasActive)
			{
				Engine.Activate(gameObject);
			}
			else if (wasActive && !isActive)
			{
				Engine.Deactivate(gameObject);
			}
		}

		// Parenting under a prefab's transform makes the child part of the prefab.
		static void MarkPrefab(Transform t)
		{
			t.gameObject.prefab = true;
			foreach (Transform child in t.children)
			{
				MarkPrefab(child);
			}
		}

		// Clones set their hierarchy up without the world-pose bookkeeping.
		internal void AttachQuiet(Transform newParent)
		{
			parentTransform = newParent;
			newParent.children.Add(this);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPosition + localRot * Vector3.Scale(localScale, p);
			return (object)parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = (object)parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z)
		{
			return InverseTransformPoint(new Vector3(x, y, z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 TransformDirection(float x, float y, float z)
		{
			return TransformDirection(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformDirection(Vector3 d)
		{
			return Quaternion.Inverse(rotation) * d;
		}

		public Vector3 InverseTransformDirection(float x, float y, float z)
		{
			return InverseTransformDirection(new Vector3(x, y, z));
		}

		public Vector3 TransformVector(Vector3 v)
		{
			return TransformPoint(v) - TransformPoint(Vector3.zero);
		}

		public Vector3 InverseTransformVector(Vector3 v)
		{
			return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += (object)relativeTo == null ? translation : relativeTo.TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Transform relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				localRotation = localRot * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
			{
				localRotation = localRot * Quaternion.AngleAxis(angle, axis);
			}
			else
			{
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
			}
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f)
			{
				rotation = Quaternion.LookRotation(d, worldUp);
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position, worldUp);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		// A child by name, or a path "a/b" down the hierarchy (inactive children too).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public int GetSiblingIndex()
		{
			return (object)parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if ((object)parentTransform != null)
			{
				parentTransform.children.Remove(this);
				parentTransform.children.Insert(Mathf.Clamp(index, 0, parentTransform.children.Count), this);
			}
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; (object)t != null; t = t.parentTransform)
			{
				if (t == (object)other)
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
			{
				child.parent = null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
