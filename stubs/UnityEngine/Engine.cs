// Stand-in for the Unity player's frame loop, the part of the engine the host drives: scene loading,
// Awake, Start, Update, coroutines, Instantiate's copying and Destroy at the end of the frame.
// Unity has no such class; the example (the host) calls RegisterLevel, LoadLevel, Prefab and Frame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<System.Type, List<FieldInfo>> serialized = new Dictionary<System.Type, List<FieldInfo>>();
		static bool building;
		static int frameCount;
		internal static string pendingLevel;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeTime;
			public int frame;
		}

		public static void RegisterLevel(string levelName, System.Action build)
		{
			levels[levelName] = build;
		}

		// Drops the scene, builds the registered level with every field set, then wakes it.
		public static void LoadLevel(string levelName)
		{
			pendingLevel = null;
			foreach (GameObject go in Objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			Objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			routines.Clear();
			destroyQueue.Clear();
			building = true;
			levels[levelName]();
			building = false;
			foreach (GameObject go in Objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					Wake(go);
				}
			}
		}

		// Takes an object and its children out of the scene: an asset that is only copied.
		public static GameObject Prefab(GameObject go)
		{
			go.asset = true;
			Objects.Remove(go);
			foreach (Transform child in go.transform.children)
			{
				Prefab(child.gameObject);
			}
			return go;
		}

		public static void Frame(float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (!b.started && Runs(b))
				{
					b.started = true;
					Invoke(b, "Start", null);
				}
			}
			int count = behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started && Runs(b))
				{
					if (b.updateCall == null)
					{
						MethodInfo update = Method(b.GetType(), "Update");
						b.updateCall = update == null ? () => { } : (System.Action)update.CreateDelegate(typeof(System.Action), b);
					}
					b.updateCall();
				}
			}
			foreach (Routine r in routines.ToArray())
			{
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(r);
				}
				else if (r.frame < frameCount && Time.time >= r.resumeTime)
				{
					Step(r);
				}
			}
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value <= Time.time)
				{
					destroyQueue.Remove(entry);
					Remove(entry.Key);
				}
			}
			behaviours.RemoveAll(b => b.destroyed);
			Input.EndFrame();
			if (pendingLevel != null)
			{
				LoadLevel(pendingLevel);
			}
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
		}

		internal static void Register(GameObject go)
		{
			Objects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour)
			{
				behaviours.Add((MonoBehaviour)c);
			}
			if (c is Collider)
			{
				colliders.Add((Collider)c);
			}
			if (!building && c.gameObject.activeInHierarchy)
			{
				Wake(c.gameObject);
			}
		}

		// Awake for every behaviour of an object and its children that is now active for the first time.
		internal static void Wake(GameObject go)
		{
			if (building || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.awoken && !b.destroyed)
				{
					b.awoken = true;
					Invoke(b, "Awake", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Wake(child.gameObject);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine();
			r.owner = owner;
			r.body = body;
			routines.Add(r);
			Step(r);
		}

		// Runs a coroutine to its next yield: WaitForSeconds waits in game time, anything else a frame.
		static void Step(Routine r)
		{
			r.frame = frameCount;
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeTime = wait == null ? 0f : Time.time + wait.seconds;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj != null)
			{
				destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		/// <summary>
		/// No OnDisable or OnDestroy message reaches the removed behaviours, unlike Unity, which
		/// calls both while destroying an object.
		/// </summary>
		internal static void Remove(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				colliders.Remove(c as Collider);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Remove(child.gameObject);
			}
			if (go.transform.parent != null)
			{
				go.transform.parent.children.Remove(go.transform);
			}
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				colliders.Remove(c as Collider);
			}
			Objects.Remove(go);
		}

		internal static MethodInfo Method(System.Type type, string methodName)
		{
			string key = type.FullName + "." + methodName;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (System.Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == methodName && m.GetParameters().Length <= 1)
						{
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		// Calls a message method by name, with the value when it takes one; no receiver is no error.
		internal static void Invoke(Component target, string methodName, object value)
		{
			MethodInfo m = Method(target.GetType(), methodName);
			if (m == null)
			{
				return;
			}
			ParameterInfo[] parameters = m.GetParameters();
			if (parameters.Length == 0)
			{
				m.Invoke(target, null);
			}
			else
			{
				System.Type type = parameters[0].ParameterType;
				bool convert = value is System.IConvertible && type.IsPrimitive;
				m.Invoke(target, new object[] { convert ? System.Convert.ChangeType(value, type) : value });
			}
		}

		// Instantiate: copies the hierarchy and the serialized fields, points references inside it at
		// the copies, then wakes the copy when it is active.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					foreach (FieldInfo field in Serialized(pair.Key.GetType()))
					{
						field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
					}
				}
			}
			bool wasBuilding = building;
			building = true;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Value is Component)
				{
					Added((Component)pair.Value);
				}
			}
			building = wasBuilding;
			Wake(copy);
			return copy;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parentTransform = parent;
			if (parent != null)
			{
				parent.children.Add(copy.transform);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component cc = (Component)System.Activator.CreateInstance(c.GetType());
					copy.Attach(cc);
					map[c] = cc;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CopyHierarchy(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		// Unity's serialized fields: public ones in game code, every field of the engine's own
		// components, never [NonSerialized].
		static List<FieldInfo> Serialized(System.Type type)
		{
			List<FieldInfo> fields;
			if (!serialized.TryGetValue(type, out fields))
			{
				fields = new List<FieldInfo>();
				for (System.Type t = type; t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsDefined(typeof(System.NonSerializedAttribute), false) && (f.IsPublic || t.Namespace == "UnityEngine"))
						{
							fields.Add(f);
						}
					}
				}
				serialized[type] = fields;
			}
			return fields;
		}

		/// <summary>
		/// A value that is neither a UnityEngine.Object nor a list comes back as is, so a plain
		/// class instance held in a field ends up shared by original and copy, unlike Unity, which
		/// gives the copy its own instance of a [Serializable] class.
		/// </summary>
		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = list is System.Array ? (IList)((System.Array)list).Clone() : (IList)System.Activator.CreateInstance(list.GetType());
				for (int i = 0; i < list.Count; i++)
				{
					if (list is System.Array)
					{
						copy[i] = CopyValue(list[i], map);
					}
					else
					{
						copy.Add(CopyValue(list[i], map));
					}
				}
				return copy;
			}
			return value;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
