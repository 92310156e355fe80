// Stand-in for UnityEngine: Instantiate, a deep copy of a hierarchy as Unity's serialization makes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		public static Object Instantiate(Object original)
		{
			Transform t = original is GameObject ? ((GameObject)original).transform : (original is Component ? ((Component)original).transform : null);
			return t == null ? original.CloneAsset() : Instantiate(original, t.position, t.rotation);
		}

		// Copies the hierarchy, re-points references inside it to the copies, then wakes the copy (Awake runs before this returns).
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyObjects(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			copy.transform.localScale = source.transform.lossyScale;
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			Engine.Sync(copy);
			return (Object)map[original];
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.mActiveSelf = source.mActiveSelf;
			copy.transform.mParent = parent;
			if (parent != null)
				parent.mChildren.Add(copy.transform);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.mComponents)
			{
				if (c is Transform)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.mGameObject = copy;
				if (c is Behaviour)
					((Behaviour)cc).mEnabled = ((Behaviour)c).mEnabled;
				copy.mComponents.Add(cc);
				Engine.Register(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.mChildren)
				CopyObjects(child.mGameObject, copy.transform, map);
			return copy;
		}

		// Unity's rule: public or [SerializeField] instance fields that are not [NonSerialized], readonly, or of a type it cannot keep.
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Kept(f.FieldType))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
				}
		}

		static bool Kept(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Kept(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Kept(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == typeof(Object).Assembly))
				return true;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			// A null stays null, and a struct is returned as it is, still sharing any lists or
			// objects it holds; Unity's serialization would turn a null array, list or
			// serializable class field into an empty or new one, and would copy a struct's
			// contents anew.
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (value is Object)
				return map.ContainsKey(value) ? map[value] : value;
			if (value is Array)
			{
				Array a = (Array)value, copy = Array.CreateInstance(value.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return copy;
			}
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map, depth));
				return list;
			}
			if (depth >= 7)
				return null;
			// The copy keeps the value's runtime type, whereas Unity's serialization copies a
			// plain serializable field as its declared type and drops any subclass.
			Type type = value.GetType();
			object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, obj, type, map, depth + 1);
			return obj;
		}
	}
}
