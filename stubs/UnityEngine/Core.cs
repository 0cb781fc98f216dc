// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours and
// transforms, with the engine's documented meaning where the game scripts rely on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }

	public class Object
	{
		public string name = "";
		internal bool destroyed;

		// An object that is missing (null or destroyed with its scene) tests false and equals null.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool aMissing = !a, bMissing = !b;
			return aMissing || bMissing ? aMissing && bMissing : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Gives the bare name, where the engine's Object.ToString adds the type in brackets after
		/// it.
		/// </summary>
		public override string ToString() => name;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name, Transform parent = null)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (parent != null) transform.SetParent(parent);
			Scene.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// The component's name is copied once here, so renaming the object later leaves it
			// stale, whereas in the engine a component's name is always its game object's.
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

		// By name, as the engine finds a component by its type's name (or a base type's).
		public Component GetComponent(string type) => components.FirstOrDefault(c =>
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return true;
			return false;
		});

		/// <summary>
		/// A tag that no object carries gives an empty array here, unlike the engine, which throws
		/// for a tag that is not defined in its tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Scene.objects.Where(o => o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string type) => gameObject.GetComponent(type);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool started;

		// Switching sends OnEnable or OnDisable, as the engine does.
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Scene.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Writes to standard output rather than to the engine's log.
		/// </summary>
		public static void print(object message) => Console.WriteLine(message);
	}

	public class Transform : Component
	{
		Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => localPos; set => localPos = value; }

		// Setting the parent keeps the world pose.
		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform p)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			position = pos;
			rotation = rot;
		}

		internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		internal Quaternion rotation
		{
			get => parentTransform == null ? localRot : (parentTransform.rotation * localRot).normalized;
			set => localRot = parentTransform == null ? value : (parentTransform.rotation.inverse * value).normalized;
		}

		public Vector3 position
		{
			get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
			set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Transform GetChild(int index) => children[index];

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = rotation.inverse * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);
		public Vector3 InverseTransformDirection(Vector3 d) => rotation.inverse * d;

		public void LookAt(Transform target) =>
			rotation = Quaternion.LookRotation(target.position - position, Vector3.up);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = (q * rotation).normalized;
		}
	}
}
