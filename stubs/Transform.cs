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

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = (object)parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 InverseTransformDirection(Vector3 d)
		{
			return Quaternion.Inverse(rotation) * d;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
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

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
