// Stand-in for UnityEngine.MonoBehaviour (the Unity engine is not available here): messages by reflection and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

		internal bool Awakened;
		internal bool Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(this, routine);
			Coroutine.Running.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			routine?.Finish();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in Coroutine.Running.Where(c => c.Owner == this).ToList())
				coroutine.Finish();
		}

		/// <summary>
		/// Calls the named message if this behaviour declares it; an exception is logged and the
		/// frame goes on, as in Unity.
		/// </summary>
		internal void SendMessageInternal(string message, params object[] args)
		{
			var key = (GetType(), message);
			if (!Messages.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
				}

				Messages[key] = method;
			}

			if (method == null)
				return;
			try
			{
				method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
