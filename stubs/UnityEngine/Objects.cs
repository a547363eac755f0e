// Stand-in for the Unity engine: objects, GameObjects, behaviours with their messages, and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string name = "";

		// Destroyed at once: a GameObject with all its components, a component alone; assets have nothing to free.
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				PlayerLoop.m_objects.Remove(go);
				foreach (Component c in go.m_components.ToArray())
					Destroy(c);
			}
			else if (obj is Component c)
			{
				c.gameObject.m_components.Remove(c);
				if (c is MonoBehaviour mb && !mb.m_destroyed)
				{
					mb.m_destroyed = true;
					mb.Send("OnDestroy");
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component
	{
		internal bool m_started, m_destroyed;

		// Runs up to the first yield now; the rest, one step a frame after the behaviours' Update.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				PlayerLoop.m_coroutines.Add((this, routine, PlayerLoop.m_frame));
		}

		// Messages are private methods of the game's behaviours, found by name as Unity does.
		internal void Send(string message)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();

		internal bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			PlayerLoop.m_objects.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour mb)
				mb.Send("Awake");
			return c;
		}

		// Only active objects are found.
		public static GameObject Find(string name)
		{
			return PlayerLoop.m_objects.Find(o => o.activeSelf && o.name == name);
		}
	}

	// Host hook, not Unity API: runs the frames the Unity player would.
	public static class PlayerLoop
	{
		internal static List<GameObject> m_objects = new List<GameObject>();
		internal static List<(MonoBehaviour owner, IEnumerator routine, int frame)> m_coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
		internal static int m_frame;

		static List<T> Active<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject o in m_objects.ToArray())
				if (o.activeSelf)
					foreach (Component c in o.m_components)
						if (c is T t)
							list.Add(t);
			return list;
		}

		static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.gameObject.activeSelf; }

		// One frame: time, audio, Start for new behaviours, every Update, the coroutines, then OnRenderObject.
		public static void RunFrame(float dt)
		{
			m_frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			foreach (AudioSource source in Active<AudioSource>())
				source.Advance(dt);
			foreach (MonoBehaviour mb in Active<MonoBehaviour>())
			{
				if (!mb.m_started && Live(mb))
				{
					mb.m_started = true;
					mb.Send("Start");
				}
			}
			foreach (MonoBehaviour mb in Active<MonoBehaviour>())
				if (mb.m_started && Live(mb))
					mb.Send("Update");
			foreach (var co in m_coroutines.ToArray())
			{
				if (co.frame == m_frame)
					continue;
				if (!Live(co.owner) || !co.routine.MoveNext())
					m_coroutines.Remove(co);
			}
			foreach (MonoBehaviour mb in Active<MonoBehaviour>())
				if (mb.m_started && Live(mb))
					mb.Send("OnRenderObject");
			Input.EndFrame();
		}

		// Destroys every object and clears time, input and the quit request, for a fresh game in the same process.
		public static void Reset()
		{
			foreach (GameObject o in m_objects.ToArray())
				Object.Destroy(o);
			m_coroutines.Clear();
			m_frame = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Input.Clear();
			Application.isQuitRequested = false;
			RenderTexture.active = null;
		}
	}
}
