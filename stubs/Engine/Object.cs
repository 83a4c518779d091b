// Stand-in for the engine's scene objects: Object (fake null after Destroy), GameObject, Component,
// Behaviour and Transform, with Instantiate cloning a hierarchy and remapping references inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object _object) { return ReferenceEquals(_object, null) || _object.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object _object) { return !IsNull(_object); }
		public override bool Equals(object _other) { return ReferenceEquals(this, _other) || (_other == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		/// <summary>
		/// The body is empty, so it has no effect in this stub; in Unity it keeps the object alive
		/// across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object _target) { }

		/// <summary>
		/// Destruction happens at once here: the object is detached and deactivated, or the
		/// component is removed and flagged. Unity waits until after the current Update loop before
		/// it destroys anything.
		/// </summary>
		public static void Destroy(Object _object)
		{
			if (IsNull(_object)) return;
			GameObject go = _object as GameObject;
			if (go != null)
			{
				go.transform.SetParent(null, true);
				go.SetActive(false);
				Host.Forget(go);
				return;
			}
			// A Transform passed here is removed from its object like any other component, while
			// Unity refuses to destroy a Transform and logs an error.
			Component component = (Component)_object;
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null) behaviour.enabled = false;
			component.gameObject.components.Remove(component);
			component.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Host.Active())
				foreach (Component c in go.components)
					if (c is T) return (T)(object)c;
			return null;
		}

		public static T Instantiate<T>(T _original) where T : Object
		{
			GameObject source = _original as GameObject ?? ((Component)(object)_original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Host.Awaken(copy);
			return (T)map[_original];
		}

		public static T Instantiate<T>(T _original, Transform _parent) where T : Object
		{
			// Awake runs inside the plain Instantiate, before the copy gets its parent. In Unity
			// the parent is already set when Awake runs, and an inactive parent holds Awake back.
			T copy = Instantiate(_original);
			GameObject go = copy as GameObject ?? ((Component)(object)copy).gameObject;
			go.transform.SetParent(_parent, false);
			return copy;
		}

		static GameObject Clone(GameObject _source, Transform _parent, Dictionary<Object, Object> _map)
		{
			GameObject go = new GameObject(_source.name);
			_map[_source] = go;
			_map[_source.transform] = go.transform;
			go.layer = _source.layer;
			go.tag = _source.tag;
			go.isStatic = _source.isStatic;
			go.active = _source.activeSelf;
			if (_parent != null) go.transform.SetParent(_parent, false);
			go.transform.localPosition = _source.transform.localPosition;
			go.transform.localRotation = _source.transform.localRotation;
			go.transform.localScale = _source.transform.localScale;
			foreach (Component c in _source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(copy);
				_map[c] = copy;
			}
			foreach (Transform child in _source.transform.children.ToArray())
				Clone(child.gameObject, go.transform, _map);
			return go;
		}

		// Copies what the engine would serialise: public fields, and every field of the stand-ins' own types.
		static void CopyFields(Component _from, Component _to, Dictionary<Object, Object> _map)
		{
			for (Type t = _from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// Non-public fields are copied only for the engine's own types, so private
					// fields marked SerializeField in game scripts are skipped, though Unity
					// copies them. Lists are shared with the original rather than copied; only
					// arrays are cloned.
					if (!f.IsPublic && t.Assembly != typeof(Object).Assembly) continue;
					object value = f.GetValue(_from);
					if (value is Object && _map.ContainsKey((Object)value)) value = _map[(Object)value];
					else if (value is Array)
					{
						Array array = (Array)((Array)value).Clone();
						for (int i = 0; i < array.Length; i++)
						{
							Object item = array.GetValue(i) as Object;
							if (!ReferenceEquals(item, null) && _map.ContainsKey(item)) array.SetValue(_map[item], i);
						}
						value = array;
					}
					f.SetValue(_to, value);
				}
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		Transform ownTransform;

		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string _name)
		{
			name = _name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Host.Register(this);
		}

		internal void Attach(Component _component)
		{
			_component.gameObject = this;
			components.Add(_component);
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { Transform root = transform; while (root.parent != null) root = root.parent; return !root.gameObject.asset && !destroyed; } }

		public void SetActive(bool _value)
		{
			if (active == _value) return;
			bool was = activeInHierarchy;
			active = _value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type _type)
		{
			Component component = (Component)Activator.CreateInstance(_type);
			Attach(component);
			if (activeInHierarchy) Host.Awaken(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type _type)
		{
			foreach (Component c in components) if (_type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool _includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transform, found, _includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(Transform _node, List<T> _found, bool _includeInactive)
		{
			if (!_includeInactive && !_node.gameObject.activeInHierarchy) return;
			foreach (Component c in _node.gameObject.components) if (c is T) _found.Add((T)(object)c);
			foreach (Transform child in _node.children.ToArray()) Collect(child, _found, _includeInactive);
		}

		public void BroadcastMessage(string _method)
		{
			foreach (Component c in GetComponentsInChildren<Component>(false)) Host.Send(c, _method);
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type _type) { return owner.GetComponent(_type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool _includeInactive) { return owner.GetComponentsInChildren<T>(_includeInactive); }
		public void BroadcastMessage(string _method) { owner.BroadcastMessage(_method); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy && gameObject.inScene) Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] Transform parentTransform;
		[NonSerialized] Vector3 position0;
		[NonSerialized] Quaternion rotation0 = Quaternion.identity;
		[NonSerialized] Vector3 scale0 = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			bool wasInScene = gameObject.inScene;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = _parent;
			if (_parent != null) _parent.children.Add(this);
			if (_worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = _parent != null ? _parent.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (wasInScene && was != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !was);
		}

		static float Divide(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 localPosition { get { return position0; } set { position0 = value; } }
		public Quaternion localRotation { get { return rotation0; } set { rotation0 = value; } }
		public Vector3 localScale { get { return scale0; } set { scale0 = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? position0 : parentTransform.TransformPoint(position0); }
			set { position0 = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? rotation0 : parentTransform.rotation * rotation0; }
			set { rotation0 = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentTransform == null ? scale0 : Vector3.Scale(parentTransform.lossyScale, scale0); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 _point) { return position + rotation * Vector3.Scale(lossyScale, _point); }

		public Vector3 InverseTransformPoint(Vector3 _point)
		{
			Vector3 s = lossyScale;
			Vector3 p = Quaternion.Inverse(rotation) * (_point - position);
			return new Vector3(Divide(p.x, s.x), Divide(p.y, s.y), Divide(p.z, s.z));
		}

		public void LookAt(Transform _target) { rotation = Quaternion.LookRotation(_target.position - position); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int _index) { return children[_index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
