// Stand-in for Unity's player loop, which has no public API: the host (player/) and the tests call
// Step to run one frame, and Reset to unload the scene. A frame runs, in order: completions of
// async loads started earlier, Start of the components added since the last frame (in creation
// order; as a coroutine where it returns IEnumerator), the time of playing audio and video, the
// coroutines waiting for this frame, then the Destroy calls of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class StandIn
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Object> s_Destroy = new List<Object>();
		internal static readonly List<Action> s_Later = new List<Action>();
		static readonly List<MonoBehaviour> s_Starting = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static int s_Frame;

		public static void Step(float deltaTime = 1f / 60f)
		{
			s_Frame++;
			Time.deltaTime = deltaTime;

			var later = s_Later.ToArray();
			s_Later.Clear();
			foreach (var complete in later) complete();

			var starting = s_Starting.ToArray();
			s_Starting.Clear();
			foreach (var behaviour in starting)
				if (behaviour && Send(behaviour, "Start") is IEnumerator routine) behaviour.StartCoroutine(routine);

			foreach (var component in s_Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components).ToArray())
				component.Tick(deltaTime);

			foreach (var coroutine in s_Coroutines.ToArray())
				if (coroutine.m_ResumeFrame <= s_Frame) Resume(coroutine);
			s_Coroutines.RemoveAll(c => c.m_Done);

			var destroyed = s_Destroy.ToArray();
			s_Destroy.Clear();
			foreach (var obj in destroyed) DestroyNow(obj);
		}

		/// <summary>Unloads every object, as loading a new scene does.</summary>
		public static void Reset()
		{
			foreach (var obj in s_Objects.ToArray()) DestroyNow(obj);
			s_Destroy.Clear();
			s_Later.Clear();
			s_Starting.Clear();
			s_Coroutines.Clear();
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			Send(behaviour, "Awake");
			s_Starting.Add(behaviour);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { m_Owner = owner };
			coroutine.m_Stack.Push(routine);
			s_Coroutines.Add(coroutine);
			Resume(coroutine);
			return coroutine;
		}

		/// <summary>
		/// Runs until the next yield: null waits a frame, an IEnumerator runs nested at once, a
		/// Coroutine is waited for. A coroutine ends with its object.
		/// </summary>
		static void Resume(Coroutine coroutine)
		{
			while (!coroutine.m_Done)
			{
				if (!coroutine.m_Owner) { coroutine.m_Done = true; return; }
				if (coroutine.m_WaitFor != null)
				{
					if (!coroutine.m_WaitFor.m_Done) return;
					coroutine.m_WaitFor = null;
				}

				var routine = coroutine.m_Stack.Peek();
				if (!routine.MoveNext())
				{
					coroutine.m_Stack.Pop();
					coroutine.m_Done = coroutine.m_Stack.Count == 0;
					continue;
				}

				switch (routine.Current)
				{
					case IEnumerator nested: coroutine.m_Stack.Push(nested); break;
					case Coroutine other: coroutine.m_WaitFor = other; break;
					default: coroutine.m_ResumeFrame = s_Frame + 1; return;
				}
			}
		}

		/// <summary>Unity's messages: a method of that name, at any access, on the type or a base.</summary>
		static object Send(MonoBehaviour behaviour, string message)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var method = type.GetMethod(message, flags, null, Type.EmptyTypes, null);
				if (method == null) continue;
				try { return method.Invoke(behaviour, null); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Throw(e.InnerException); }
			}
			return null;
		}

		static void DestroyNow(Object obj)
		{
			obj.m_Destroyed = true;
			if (obj is GameObject gameObject)
			{
				foreach (Transform child in gameObject.transform) DestroyNow(child.gameObject);
				gameObject.transform.SetParent(null);
				foreach (var component in gameObject.m_Components) component.m_Destroyed = true;
				s_Objects.Remove(gameObject);
			}
			else if (obj is Component component)
			{
				component.gameObject.m_Components.Remove(component);
			}
		}
	}
}
