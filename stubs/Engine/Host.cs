// Stand-in for the engine's player loop, and the host-facing part the start and the tests drive: scene
// loading, frames of 1/60 s with physics steps of 0.02 s, the device's tilt, keys and screen turns.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 60f;

		// Raised once a frame, after Update and the coroutines, before LateUpdate.
		public static event Action Tick;
		// Raised by Reset, so stand-ins drop work queued for the old scene.
		public static event Action Resetting;
		public static bool quitRequested;
		public static int exceptions;

		static bool loading;
		static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject _go) { objects.Add(_go); }

		internal static void Forget(GameObject _go)
		{
			foreach (Transform child in _go.transform.children.ToArray()) Forget(child.gameObject);
			foreach (Component c in _go.components) c.destroyed = true;
			_go.destroyed = true;
			objects.Remove(_go);
		}

		// The scene's objects that are active in the hierarchy, parents first.
		internal static List<GameObject> Active()
		{
			List<GameObject> active = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.transform.parent == null && !go.asset && go.activeSelf) AddActive(go, active);
			return active;
		}

		static void AddActive(GameObject _go, List<GameObject> _active)
		{
			_active.Add(_go);
			foreach (Transform child in _go.transform.children) if (child.gameObject.activeSelf) AddActive(child.gameObject, _active);
		}

		public static void BeginLoad() { loading = true; }

		public static void EndLoad()
		{
			loading = false;
			foreach (GameObject go in Active())
				foreach (Component c in go.components.ToArray()) Awaken(c);
		}

		public static void MakePrefab(GameObject _go)
		{
			_go.asset = true;
		}

		// Awake then OnEnable, once, for a component that is (or a hierarchy that becomes) active in the scene.
		internal static void Awaken(Component _component)
		{
			Behaviour b = _component as Behaviour;
			if (b == null || b.awoken || loading || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void Awaken(GameObject _go)
		{
			foreach (Component c in _go.GetComponentsInChildren<Component>(false)) Awaken(c);
		}

		internal static void ActiveChanged(GameObject _go, bool _active)
		{
			if (loading || !_go.inScene) return;
			if (_active)
			{
				foreach (Component c in _go.GetComponentsInChildren<Component>(false))
				{
					Behaviour b = c as Behaviour;
					if (b == null) continue;
					if (!b.awoken) Awaken(b);
					else if (b.enabled) Send(b, "OnEnable");
				}
				return;
			}
			List<Behaviour> behaviours = new List<Behaviour>();
			Collect(_go, behaviours);
			foreach (Behaviour b in behaviours)
			{
				if (b.awoken && b.enabled) Send(b, "OnDisable");
				MonoBehaviour m = b as MonoBehaviour;
				if (m != null) m.StopAllCoroutines();
			}
		}

		static void Collect(GameObject _go, List<Behaviour> _behaviours)
		{
			foreach (Component c in _go.components) if (c is Behaviour) _behaviours.Add((Behaviour)c);
			foreach (Transform child in _go.transform.children) if (child.gameObject.activeSelf) Collect(child.gameObject, _behaviours);
		}

		internal static MethodInfo Find(Type _type, string _name)
		{
			string key = _type.FullName + ":" + _name;
			MethodInfo method;
			if (methods.TryGetValue(key, out method)) return method;
			for (Type t = _type; t != null && method == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == _name && m.GetParameters().Length <= 1) { method = m; break; }
			methods[key] = method;
			return method;
		}

		// Calls a message by name, as the engine does; a missing receiver is ignored.
		internal static void Send(Component _target, string _message, object _argument = null)
		{
			MethodInfo method = Find(_target.GetType(), _message);
			if (method == null) return;
			try
			{
				method.Invoke(_target, method.GetParameters().Length == 0 ? null : new object[] { _argument });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		internal static void LogException(Exception _exception)
		{
			exceptions++;
			Debug.Log("Exception: " + _exception);
		}

		static List<Behaviour> Running()
		{
			List<Behaviour> running = new List<Behaviour>();
			foreach (GameObject go in Active())
				foreach (Component c in go.components)
					if (c is Behaviour && ((Behaviour)c).enabled && ((Behaviour)c).awoken) running.Add((Behaviour)c);
			return running;
		}

		static void SendAll(string _message)
		{
			foreach (Behaviour b in Running()) if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, _message);
		}

		public static void Frame()
		{
			// Each frame advances exactly FrameTime, whatever the wall clock does, so deltaTime
			// and time move in fixed steps here, unlike Unity, where they follow the real time
			// between frames.
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			foreach (Behaviour b in Running())
			{
				if (b.started) continue;
				b.started = true;
				Send(b, "Start");
			}
			while (Time.TakeFixedStep())
			{
				SendAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.EndFixedSteps();
			SendAll("Update");
			foreach (Behaviour b in Running())
			{
				MonoBehaviour m = b as MonoBehaviour;
				if (m == null) continue;
				foreach (Coroutine c in m.coroutines.ToArray()) if (c.Ready()) c.Step();
			}
			if (Tick != null) Tick();
			SendAll("LateUpdate");
			Input.EndFrame();
		}

		public static void Wait(float _seconds)
		{
			int frames = Mathf.RoundToInt(_seconds / FrameTime);
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		public static void Reset()
		{
			if (Resetting != null) Resetting();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) Object.Destroy(go);
			objects.Clear();
			Physics.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			quitRequested = false;
			exceptions = 0;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This is the sum of the fixed frame steps, unlike Unity, where it reads the real time
		/// since the player started.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		static float frameDelta;
		static float fixedTime;
		static bool inFixedStep;

		internal static void BeginFrame(float _seconds)
		{
			frameCount++;
			unscaledDeltaTime = _seconds;
			unscaledTime += _seconds;
			frameDelta = _seconds * timeScale;
			time += frameDelta;
		}

		// Physics catches up with scaled time in steps of fixedDeltaTime.
		internal static bool TakeFixedStep()
		{
			if (fixedTime + fixedDeltaTime > time + 1e-5f) return false;
			fixedTime += fixedDeltaTime;
			inFixedStep = true;
			return true;
		}

		internal static void EndFixedSteps() { inFixedStep = false; }

		internal static void Reset()
		{
			timeScale = 1f;
			time = unscaledTime = unscaledDeltaTime = frameDelta = fixedTime = 0;
			frameCount = 0;
			inFixedStep = false;
		}
	}

	public static class Debug
	{
		public static void Log(object _message) { Console.WriteLine(_message); }
	}

	public static class Application
	{
		/// <summary>
		/// A fixed relative folder, unlike Unity, where this is an absolute, platform-specific
		/// path.
		/// </summary>
		public static string persistentDataPath = "save";
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static int targetFrameRate = -1;

		/// <summary>
		/// Only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL(string _url) { Debug.Log("Application.OpenURL: " + _url); }

		/// <summary>
		/// Only logs and sets quitRequested, which stops Wait; the process keeps running, unlike a
		/// Unity player, which quits.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Host.quitRequested = true;
		}

		// The screenshot is a blank placeholder: a 1 x 1 white PNG.
		public static void CaptureScreenshot(string _fileName)
		{
			System.IO.Directory.CreateDirectory(persistentDataPath);
			string path = System.IO.Path.Combine(persistentDataPath, _fileName);
			System.IO.File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
			Debug.Log("Application.CaptureScreenshot: " + path);
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static int sleepTimeout;
		static ScreenOrientation device = ScreenOrientation.Portrait;
		static ScreenOrientation shown = ScreenOrientation.Portrait;
		static bool autoRotation = true;

		static bool landscape { get { return shown == ScreenOrientation.LandscapeLeft || shown == ScreenOrientation.LandscapeRight; } }
		/// <summary>
		/// Fixed sizes chosen by the shown orientation, unlike Unity, which reports the real screen
		/// or window size in pixels.
		/// </summary>
		public static int width { get { return landscape ? 1280 : 720; } }
		public static int height { get { return landscape ? 720 : 1280; } }

		// Reads the orientation shown; AutoRotation follows the device, any other value locks the screen to it.
		public static ScreenOrientation orientation
		{
			get { return shown; }
			set
			{
				autoRotation = value == ScreenOrientation.AutoRotation;
				shown = autoRotation ? device : value;
			}
		}

		// The host turns the device.
		public static void Rotate(bool _landscape)
		{
			device = _landscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
			if (autoRotation) shown = device;
		}

		internal static void Reset()
		{
			device = shown = ScreenOrientation.Portrait;
			autoRotation = true;
		}
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		// The device's acceleration, set by the host; lying flat it reads 0 0 -1.
		public static Vector3 acceleration = new Vector3(0, 0, -1);
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>
		/// Every axis reads 0 and any name is accepted, unlike Unity, which reads the configured
		/// input and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string _axis) { return 0; }
		public static bool GetKeyDown(KeyCode _key) { return down.Contains(_key); }

		// The host presses a key: it reads as down during the next frame.
		public static void PressKey(KeyCode _key) { pressed.Add(_key); }

		internal static void BeginFrame()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void EndFrame() { down.Clear(); }

		internal static void Reset()
		{
			acceleration = new Vector3(0, 0, -1);
			pressed.Clear();
			down.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is dropped; Unity keeps it in the attribute's header field.
		/// </summary>
		public HeaderAttribute(string _header) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
