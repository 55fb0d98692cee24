// Stand-in for the Unity engine (not rebuilt): the members that src/ calls, and Engine,
// with which the host's part (the example, the tests) adds behaviours to the scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity's log, written to the console
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	/// <summary>
	/// Frame time: real seconds since the previous frame
	/// </summary>
	public static class Time
	{
		public static float deltaTime
		{
			get;
			internal set;
		}
	}

	/// <summary>
	/// A stable id of this machine
	/// </summary>
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			}
		}
	}

	/// <summary>
	/// A behaviour in the scene, with the coroutines that it starts
	/// </summary>
	public class MonoBehaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Stack<IEnumerator> stack = new Stack<IEnumerator>();
			stack.Push(routine);
			Engine.m_Coroutines.Add(stack);
		}
	}

	/// <summary>
	/// The host's part of the engine: the scene's behaviours and the frames that run them
	/// </summary>
	public static class Engine
	{
		private static List<MonoBehaviour> m_Behaviours = new List<MonoBehaviour>();
		internal static List<Stack<IEnumerator>> m_Coroutines = new List<Stack<IEnumerator>>();
		private static Stopwatch m_Clock = Stopwatch.StartNew();

		/// <summary>
		/// Adds a behaviour to the scene and calls its Awake
		/// </summary>
		public static T AddBehaviour<T>() where T : MonoBehaviour, new()
		{
			T behaviour = new T();
			m_Behaviours.Add(behaviour);
			Call(behaviour, "Awake");
			return behaviour;
		}

		/// <summary>
		/// Empties the scene and stops its coroutines
		/// </summary>
		public static void Clear()
		{
			m_Behaviours.Clear();
			m_Coroutines.Clear();
		}

		/// <summary>
		/// Runs one frame: Update of each behaviour, then one step of each running coroutine
		/// </summary>
		/// <returns>the number of coroutines still running</returns>
		public static int RunFrame()
		{
			// at most a third of a second, Unity's default maximumDeltaTime
			Time.deltaTime = Math.Min((float)m_Clock.Elapsed.TotalSeconds, 1.0F / 3.0F);
			m_Clock.Restart();
			foreach (MonoBehaviour behaviour in m_Behaviours.ToArray())
			{
				Call(behaviour, "Update");
			}
			foreach (Stack<IEnumerator> coroutine in m_Coroutines.ToArray())
			{
				if (!Step(coroutine))
				{
					m_Coroutines.Remove(coroutine);
				}
			}
			return m_Coroutines.Count;
		}

		// Steps a coroutine to its next yield: a yielded IEnumerator runs nested until it ends, then the outer one goes on
		private static bool Step(Stack<IEnumerator> coroutine)
		{
			while (coroutine.Count > 0)
			{
				IEnumerator top = coroutine.Peek();
				if (!top.MoveNext())
				{
					coroutine.Pop();
				}
				else if (top.Current is IEnumerator)
				{
					coroutine.Push((IEnumerator)top.Current);
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		private static void Call(MonoBehaviour behaviour, string method)
		{
			MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (null != info)
			{
				info.Invoke(behaviour, null);
			}
		}
	}
}
