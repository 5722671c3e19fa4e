// Stand-in for Unity's serialization of fields (the Unity engine is not available here): which fields count, the scene wiring and the copy of Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		private const int MaxDepth = 8;
		private static readonly Dictionary<Type, FieldInfo[]> Cache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>
		/// Public or [SerializeField] instance fields, as Unity serializes them.
		/// </summary>
		internal static FieldInfo[] Of(Type type)
		{
			if (!Cache.TryGetValue(type, out FieldInfo[] fields))
			{
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
				}

				Cache[type] = fields = list.ToArray();
			}

			return fields;
		}

		internal static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
			       && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true;
		}

		/// <summary>
		/// Fills each null serialized Component field with that component on a new child named after
		/// the field, the wiring a scene would give.
		/// </summary>
		internal static void Wire(Component owner, object target, int depth)
		{
			if (depth > MaxDepth)
				return;
			foreach (FieldInfo field in Of(target.GetType()))
			{
				Type type = field.FieldType;
				object value = field.GetValue(target);
				if (typeof(Component).IsAssignableFrom(type))
				{
					if ((Object) value == null && !type.IsAbstract)
					{
						var child = new GameObject(field.Name);
						child.transform.SetParent(owner.transform, false);
						field.SetValue(target, child.GetComponent(type) ?? child.AddComponent(type));
					}
				}
				else if (value is IList list && !(value is string))
				{
					foreach (object element in list)
					{
						if (element != null && IsSerializableClass(element.GetType()))
							Wire(owner, element, depth + 1);
					}
				}
				else if (IsSerializableClass(type) && !type.IsAbstract)
				{
					if (value == null)
						field.SetValue(target, value = Activator.CreateInstance(type, true));
					Wire(owner, value, depth + 1);
				}
			}
		}

		internal static void Copy(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo field in Of(source.GetType()))
			{
				if (TryClone(field.GetValue(source), map, depth, out object value))
					field.SetValue(target, value);
			}
		}

		/// <summary>
		/// Objects inside the copied hierarchy are mapped to their copies; other objects (assets) are
		/// shared; what Unity does not serialize keeps the copy's own default.
		/// </summary>
		private static bool TryClone(object value, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType)
				return true;
			if (value is Object o)
			{
				result = map.TryGetValue(o, out Object copy) ? copy : o;
				return true;
			}

			if (depth > MaxDepth)
				return false;
			Type type = value.GetType();
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					if (TryClone(array.GetValue(i), map, depth + 1, out object element))
						copy.SetValue(element, i);
				}

				result = copy;
				return true;
			}

			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList) Activator.CreateInstance(type);
				foreach (object item in list)
					copy.Add(TryClone(item, map, depth + 1, out object element) ? element : null);
				result = copy;
				return true;
			}

			if (!IsSerializableClass(type))
				return false;
			result = Activator.CreateInstance(type, true);
			Copy(value, result, map, depth + 1);
			return true;
		}
	}
}
