// The engine stand-in's own host API (not Unity's), used only by the start and the tests: runs frames, feeds input, sends application events and resets the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<KeyValuePair<Object, float>> PendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<KeyValuePair<int, Action>> Later = new List<KeyValuePair<int, Action>>();
		private static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
		private static bool _mouseHeld;
		private static Vector3 _mousePosition;
		private static Touch[] _touches = new Touch[0];
		private static bool _initialized;

		/// <summary>
		/// Raised once every frame right after all Update calls; stand-ins that advance per frame
		/// subscribe to it.
		/// </summary>
		internal static event Action Tick;

		public static bool QuitRequested { get; private set; }

		/// <summary>
		/// Runs the action on the next frame, before Tick: a stand-in's service that answers later.
		/// </summary>
		internal static void NextFrame(Action action)
		{
			Later.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		public static void PressKey(KeyCode key)
		{
			Keys.Add(key);
		}

		public static void SetMouse(bool buttonHeld, Vector3 position)
		{
			_mouseHeld = buttonHeld;
			_mousePosition = position;
		}

		public static void SetTouches(params Touch[] touches)
		{
			_touches = touches;
		}

		/// <summary>
		/// One frame: the first one calls the [RuntimeInitializeOnLoadMethod] methods; then Start,
		/// Update, the per-frame stand-ins, coroutines, end of frame and the deferred destroys.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame(Keys.ToList(), _mouseHeld, _mousePosition, _touches);
			Keys.Clear();
			if (!_initialized)
			{
				_initialized = true;
				RunInitializers();
			}

			foreach (MonoBehaviour mb in Behaviours().Where(b => !b.Started).ToList())
			{
				if (IsRunning(mb))
				{
					mb.Started = true;
					mb.SendMessageInternal("Start");
				}
			}

			foreach (MonoBehaviour mb in Behaviours().Where(b => b.Started).ToList())
			{
				if (IsRunning(mb))
					mb.SendMessageInternal("Update");
			}

			try
			{
				foreach (var later in Later.Where(l => l.Key < Time.frameCount).ToList())
				{
					Later.Remove(later);
					later.Value();
				}

				Tick?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			Coroutine.RunReady(false);
			Coroutine.RunReady(true);
			foreach (var pending in PendingDestroy.Where(p => p.Value <= Time.time).ToList())
			{
				PendingDestroy.Remove(pending);
				pending.Key.DestroyNow();
			}
		}

		public static void SendFocus(bool focus)
		{
			Application.isFocused = focus;
			Broadcast("OnApplicationFocus", focus);
		}

		public static void SendPause(bool pause)
		{
			Broadcast("OnApplicationPause", pause);
		}

		internal static void Quit()
		{
			Broadcast("OnApplicationQuit");
			QuitRequested = true;
		}

		/// <summary>
		/// Destroys every object (OnDestroy included) and starts the engine afresh, for the next test.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in Object.Live.OfType<GameObject>().Where(g => g.transform.parent == null).ToList())
				go.DestroyNow();
			foreach (Object o in Object.Live.ToList())
				o.DestroyNow();
			Coroutine.Running.Clear();
			PendingDestroy.Clear();
			Later.Clear();
			Keys.Clear();
			_mouseHeld = false;
			_touches = new Touch[0];
			_initialized = false;
			QuitRequested = false;
			Time.frameCount = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Resources.ResetState();
			StubState.ResetAll();
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Object.Live.OfType<MonoBehaviour>();
		}

		private static bool IsRunning(MonoBehaviour mb)
		{
			return mb != null && mb.Awakened && mb.enabled && mb.gameObject.activeInHierarchy && mb.gameObject.InScene;
		}

		private static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours().Where(b => b.Awakened).ToList())
			{
				if (mb != null)
					mb.SendMessageInternal(message, args);
			}
		}

		private static void RunInitializers()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				string name = assembly.GetName().Name;
				if (name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("xunit") || name == "Newtonsoft.Json")
					continue;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}

				foreach (MethodInfo method in types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
				{
					if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
						method.Invoke(null, null);
				}
			}
		}
	}
}
