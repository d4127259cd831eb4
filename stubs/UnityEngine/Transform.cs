// Stand-in for the Unity engine (not rebuilt): Transform and RectTransform. World positions add
// the parents' local positions (no rotation or scale is applied to children).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Vector3 position
		{
			get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = ReferenceEquals(parentTransform, null) ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// Local rotation only, unlike Unity, whose rotation is the world rotation including the
		/// parents'; eulerAngles below is likewise local.
		/// </summary>
		public Quaternion rotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}

		public Vector3 eulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, parentTransform))
				return;
			Vector3 world = position;
			if (ReferenceEquals(parentTransform, null))
				Engine.RemoveRoot(owner);
			else
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (ReferenceEquals(newParent, null))
				Engine.AddRoot(owner);
			else
				newParent.children.Add(this);
			if (worldPositionStays)
				position = world;
			Engine.Sync(owner);
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		internal void ReplaceWith(Transform replacement)
		{
			replacement.owner = owner;
			replacement.localPosition = localPosition;
			replacement.localScale = localScale;
			replacement.localRotation = localRotation;
			replacement.parentTransform = parentTransform;
			replacement.children.AddRange(children);
			if (!ReferenceEquals(parentTransform, null))
				parentTransform.children[parentTransform.children.IndexOf(this)] = replacement;
			foreach (Transform child in children)
				child.parentTransform = replacement;
			owner.components[owner.components.IndexOf(this)] = replacement;
			owner.transformComponent = replacement;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// A plain field in this stub; in Unity, setting offsetMin changes anchoredPosition and
		/// sizeDelta, which this stub never does.
		/// </summary>
		public Vector2 offsetMin;
	}
}
