// Stand-in for the Unity engine (not rebuilt): Instantiate. It clones a whole hierarchy with its
// components, names the copy "X(Clone)", copies serialized fields (public or [SerializeField]; all
// fields of the engine's own components) and points references inside the clone at the clone's
// own parts, as Unity does for prefabs. Awake and OnEnable run once the copy is in place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceRoot == null && sourceComponent == null)
			{
				// Every non-static, non-readonly field of such an object is copied, because
				// allFields is true, not only the serialized fields that Unity carries into the
				// copy.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (sourceRoot == null)
				sourceRoot = sourceComponent.gameObject;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(sourceRoot, map);
			clone.name = sourceRoot.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
			}
			Engine.RemoveRoot(clone);
			clone.transform.parentTransform = parent;
			if (ReferenceEquals(parent, null))
				Engine.AddRoot(clone);
			else
				parent.children.Add(clone.transform);
			Engine.Sync(clone);
			return sourceComponent != null ? map[sourceComponent] : clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			Engine.RemoveRoot(copy);
			copy.isAsset = true;
			if (!source.activeSelf)
				copy.SetActive(false);
			if (source.transform is RectTransform)
			{
				RectTransform rect = (RectTransform)source.transform;
				copy.AddComponent<RectTransform>();
				RectTransform copyRect = (RectTransform)copy.transform;
				// Of the RectTransform's layout, only offsetMin is carried over, unlike Unity,
				// which copies the whole RectTransform, anchors, pivot and size included.
				copyRect.offsetMin = rect.offsetMin;
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.owner = copy;
				copy.components.Add(cc);
				Engine.Register(cc);
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)cc).enabled = b.enabled;
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.isAsset = false;
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			copy.isAsset = false;
			return copy;
		}

		static bool IsSerialized(FieldInfo f, bool allFields)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return allFields || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, bool allFields)
		{
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f, allFields))
						f.SetValue(target, Remap(f.GetValue(source), map, allFields));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map, bool allFields)
		{
			if (value == null)
				return null;
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(Remap(source.GetValue(i), map, allFields), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(Remap(item, map, allFields));
				return copy;
			}
			if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map, allFields);
				return copy;
			}
			// Any other reference value, such as a Dictionary, ends up shared by the source and
			// the clone. Unity does not serialize it, so the clone's field keeps what its own
			// initializer set.
			return value;
		}
	}
}
