// Stand-in for the LeanTween library's LeanTween class and LeanTweenType: starts, finds and cancels tweens; runs them every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeInOutQuad, easeOutBack, easeInOutBack, easeOutBounce, easeInOutSine, easeInOutCubic }

public static class LeanTween
{
	static List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween()
	{
		Host.Tick += Update;
	}

	// Each tween reads its start value when it starts (after its delay) and returns how to apply a ratio.
	static LTDescr Add(GameObject go, float time, Func<Action<float>> begin)
	{
		LTDescr d = new LTDescr(go, time, begin);
		tweens.Add(d);
		return d;
	}

	static void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (d.go == null)
			{
				tweens.Remove(d);
				continue;
			}
			if (d.Step(d.unscaled ? Time.unscaledDeltaTime : Time.deltaTime))
			{
				tweens.Remove(d);
				if (d.onComplete != null) d.onComplete();
			}
		}
	}

	static float L(float a, float b, float r) { return a * (1 - r) + b * r; }

	static Vector3 L(Vector3 a, Vector3 b, float r) { return a * (1 - r) + b * r; }

	// The end angle nearest the start, so a rotation takes the short way.
	static float Near(float from, float to) { return from + ((to - from) % 360 + 540) % 360 - 180; }

	public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
	{
		return Add(go, time, () => r => callback(L(from, to, r)));
	}

	public static LTDescr value(GameObject go, Action<Color> callback, Color from, Color to, float time)
	{
		return Add(go, time, () => r => callback(Color.Lerp(from, to, r)));
	}

	public static LTDescr move(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => { Vector3 a = t.position; return r => t.position = L(a, to, r); });
	}

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => { Vector3 a = t.localPosition; return r => t.localPosition = L(a, to, r); });
	}

	public static LTDescr moveLocalY(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () =>
		{
			float a = t.localPosition.y;
			return r =>
			{
				Vector3 p = t.localPosition;
				p.y = L(a, to, r);
				t.localPosition = p;
			};
		});
	}

	public static LTDescr rotate(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () =>
		{
			Vector3 a = t.eulerAngles;
			Vector3 b = new Vector3(Near(a.x, to.x), Near(a.y, to.y), Near(a.z, to.z));
			return r => t.eulerAngles = L(a, b, r);
		});
	}

	// Turns about the object's own local axis, from its rotation at the start.
	public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => { Quaternion a = t.localRotation; return r => t.localRotation = a * Quaternion.AngleAxis(degrees * r, axis); });
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => { Vector3 a = t.localScale; return r => t.localScale = L(a, to, r); });
	}

	public static bool isTweening(GameObject go)
	{
		return tweens.Exists(d => d.go == go);
	}

	// Removes every tween of the object; no onComplete runs.
	public static void cancel(GameObject go)
	{
		tweens.RemoveAll(d => d.go == go);
	}
}
