// A plain stand-in for the Unity engine: objects, components, hierarchy and the frame step.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		static readonly List<(float time, Object obj)> pending = new();

		/// <summary>
		/// Unity also overloads == so that a destroyed object equals null; this stub does not, so
		/// only this bool test sees destruction.
		/// </summary>
		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>Destroys now, or once delay seconds of frames have run.</summary>
		public static void Destroy(Object obj, float delay = 0f)
		{
			if (delay > 0f)
			{
				pending.Add((Time.time + delay, obj));
				return;
			}
			// Unity destroys at the end of the frame and also accepts components; this stub marks
			// the object at once and takes only GameObjects.
			GameObject g = (GameObject)obj;
			g.destroyed = true;
			GameObject.all.Remove(g);
			foreach (Component k in g.components)
			{
				k.destroyed = true;
			}
			foreach (GameObject child in g.children)
			{
				Destroy(child);
			}
		}

		/// <summary>
		/// instantiateInWorldSpace is ignored here, so the copy always keeps its local values under
		/// parent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
			Copy(original, parent, t => { });

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
			Copy(original, parent, t =>
			{
				t.position = position;
				t.rotation = rotation;
			});

		/// <summary>Copies the whole hierarchy with its components, points references inside it at
		/// the copies, places the copy, makes it active and wakes it.</summary>
		static T Copy<T>(T original, Transform parent, System.Action<Transform> place) where T : Object
		{
			GameObject root = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new();
			CopyTree(root, map);
			foreach (Object copy in map.Values)
			{
				for (System.Type type = copy.GetType(); type != null; type = type.BaseType)
				{
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.GetValue(copy) is Object o && map.TryGetValue(o, out Object mapped))
						{
							f.SetValue(copy, mapped);
						}
					}
				}
			}
			GameObject top = (GameObject)map[root];
			top.transform.parent = parent;
			place(top.transform);
			// Unity keeps the original's active state; this stub always activates the copy.
			top.SetActive(true);
			foreach (MonoBehaviour m in map.Values.OfType<MonoBehaviour>())
			{
				m.stage = 0;
				Call(m, 0);
			}
			return (T)map[original];
		}

		static void CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = (GameObject)source.MemberwiseClone();
			map[source] = g;
			GameObject.all.Add(g);
			g.components = source.components.Select(c => (Component)(map[c] = (Object)c.MemberwiseClone())).ToList();
			foreach (GameObject child in source.children)
			{
				CopyTree(child, map);
			}
		}

		static readonly string[] methods = { "Awake", "Start", "Update", "LateUpdate" };

		static void Call(MonoBehaviour m, int i)
		{
			if (m && m.gameObject.activeInHierarchy && m.stage == System.Math.Min(i, 2))
			{
				m.stage = System.Math.Min(i + 1, 2);
				m.GetType().GetMethod(methods[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, null);
			}
		}

		/// <summary>One frame for the host: Awake and Start once, then Update and LateUpdate on
		/// active behaviours, then the delayed destroys that are due.</summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			for (int i = 0; i < methods.Length; i++)
			{
				foreach (MonoBehaviour m in GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				{
					Call(m, i);
				}
			}
			Time.time += deltaTime;
			foreach ((float time, Object obj) p in pending.FindAll(p => p.time <= Time.time))
			{
				pending.Remove(p);
				Destroy(p.obj);
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new();
		internal List<Component> components = new();
		public Transform transform;
		public int layer;
		public bool activeSelf { get; private set; } = true;
		internal List<GameObject> children => all.Where(c => c.transform.parent == transform).ToList();
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;

		/// <summary>
		/// Unity runs Awake inside AddComponent; here it waits for the next Step.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Unity finds only active objects; this stub also finds inactive ones and returns the one
		/// added last.
		/// </summary>
		public static GameObject Find(string name) => all.FindLast(g => g.name == name);

		public static void Clear() => all.Clear();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal int stage;
	}

	/// <summary>Position and rotation follow the parent, which is set keeping the local values;
	/// scale does not.</summary>
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 localEulerAngles
		{
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		public void LookAt(Vector3 target)
		{
			Vector3 f = (target - position).normalized;
			rotation = Quaternion.Euler(-System.MathF.Asin(f.y) * Mathf.Rad2Deg, System.MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
		}
	}
}
