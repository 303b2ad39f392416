using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using ElreFen;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Each test starts a new device: every static of the game and the stand-ins is set back as at
	/// start, then the test types its lines into a new host.
	/// </summary>
	public abstract class GameTest
	{
		protected Host host = new Host();

		/// <summary>
		/// The statics as the device starts them, taken before the first test.
		/// </summary>
		private static Dictionary<FieldInfo, object> s_start;

		private static object Fresh(object start)
		{
			if (start == null || start is string || start is Array || start.GetType().IsValueType) return start;
			if (start is ICollection) return Activator.CreateInstance(start.GetType());
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(start, null);
		}

		protected GameTest()
		{
			if (s_start == null)
			{
				s_start = new Dictionary<FieldInfo, object>();
				foreach (Assembly assembly in new[] { typeof(MenuManager).Assembly, typeof(GameObject).Assembly })
				{
					foreach (Type type in assembly.GetTypes().Where(t => !t.Name.StartsWith("<") && !t.IsGenericTypeDefinition))
					{
						RuntimeHelpers.RunClassConstructor(type.TypeHandle);
						foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly))
						{
							s_start[field] = Fresh(field.GetValue(null));
						}
					}
				}
			}
			foreach (KeyValuePair<FieldInfo, object> field in s_start)
			{
				field.Key.SetValue(null, Fresh(field.Value));
			}
		}

		protected Scene scene { get { return host.scene; } }

		/// <summary>
		/// Types the lines; returns what the screen showed after the last.
		/// </summary>
		protected string Do(params string[] lines)
		{
			string shown = null;
			foreach (string line in lines) shown = host.Line(line);
			return shown;
		}

		/// <summary>
		/// Starts a game and scores that many points, bouncing from side to side.
		/// </summary>
		protected void Play(int points)
		{
			Do("tap", "wait 1");
			for (int i = 0; i < points; i++)
			{
				Do(i % 2 == 0 ? "enter right" : "enter left");
				if (Time.timeScale != 1f) Do("tap");
			}
		}

		protected void GameOver()
		{
			Do("enter death", "wait 3.1");
		}

		protected void Restart()
		{
			Do("tap", "wait 0.5");
		}
	}
}
