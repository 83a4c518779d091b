// Stand-in for the Prime31 plug-ins' native callback path: an answer queued in one frame is delivered in the next.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	static class P31NextFrame
	{
		static List<KeyValuePair<int, Action>> queued = new List<KeyValuePair<int, Action>>();

		static P31NextFrame()
		{
			Host.Tick += Deliver;
			Host.Resetting += queued.Clear;
		}

		public static void Run(Action _answer)
		{
			queued.Add(new KeyValuePair<int, Action>(Time.frameCount, _answer));
		}

		static void Deliver()
		{
			List<KeyValuePair<int, Action>> due = queued.FindAll(q => q.Key < Time.frameCount);
			queued.RemoveAll(q => q.Key < Time.frameCount);
			foreach (var answer in due)
			{
				answer.Value();
			}
		}
	}
}
