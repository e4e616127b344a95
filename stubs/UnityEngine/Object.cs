// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, Coroutine and the inspector attributes). Plain: only what the project, the player and
// the tests call. A destroyed object equals null, as in Unity; Destroy takes effect at the end of
// the frame (see StandIn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;

		public virtual string name { get; set; }

		public static void Destroy(Object obj) => StandIn.s_Destroy.Add(obj);

		public static implicit operator bool(Object exists) => (object)exists != null && !exists.m_Destroyed;

		public static bool operator ==(Object x, Object y) => !x || !y ? !x && !y : ReferenceEquals(x, y);

		public static bool operator !=(Object x, Object y) => !(x == y);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => name;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = Attach(new Transform());
			StandIn.s_Objects.Add(this);
		}

		public Transform transform { get; }

		public int layer { get; set; }

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag changes; Unity's SetActive also runs OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Adds what [RequireComponent] names first, then runs Awake at once.</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);

			var component = Attach((Component)Activator.CreateInstance(componentType, true));
			if (component is MonoBehaviour behaviour) StandIn.Awake(behaviour);
			return component;
		}

		T Attach<T>(T component) where T : Component
		{
			component.m_GameObject = this;
			m_Components.Add(component);
			return component;
		}

		public Component GetComponent(Type type) => m_Components.Find(type.IsInstanceOfType);

		public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(m_Components.OfType<T>());
			foreach (Transform child in transform) child.gameObject.Collect(found, includeInactive);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;

		public Transform transform => m_GameObject.transform;

		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();

		/// <summary>Called once a frame on active objects by StandIn.Step (time-based components).</summary>
		internal virtual void Tick(float deltaTime) { }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled only stores it, while Unity's setter also calls OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => StandIn.StartCoroutine(this, routine);
	}

	public sealed class Coroutine
	{
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal MonoBehaviour m_Owner;
		internal Coroutine m_WaitFor;
		internal int m_ResumeFrame;
		internal bool m_Done;
	}

	/// <summary>Position only: the stand-in keeps world positions and no rotation or scale.</summary>
	public class Transform : Component, IEnumerable
	{
		readonly List<Transform> m_Children = new List<Transform>();

		/// <summary>
		/// Moving a parent leaves its children where they are, whereas in Unity children follow it.
		/// </summary>
		public Vector3 position { get; set; }

		public Transform parent { get; private set; }

		public int childCount => m_Children.Count;

		public Transform GetChild(int index) => m_Children[index];

		public void SetParent(Transform parent)
		{
			this.parent?.m_Children.Remove(this);
			this.parent = parent;
			parent?.m_Children.Add(this);
		}

		public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
	}
}
