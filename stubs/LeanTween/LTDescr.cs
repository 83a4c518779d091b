// Stand-in for the LeanTween library's LTDescr: one tween's settings (chainable) and its progress.
using System;
using UnityEngine;

public class LTDescr
{
	internal GameObject go;
	internal bool unscaled;
	internal Action onComplete;
	float time, delay, passed;
	int loops; // 0 or 1: once, -1: forever
	bool pingPong, back;
	LeanTweenType ease;
	Func<Action<float>> begin;
	Action<float> apply;

	internal LTDescr(GameObject _go, float _time, Func<Action<float>> _begin)
	{
		go = _go;
		time = _time;
		begin = _begin;
	}

	public LTDescr setEase(LeanTweenType _ease) { ease = _ease; return this; }

	public LTDescr setOnComplete(Action _onComplete) { onComplete = _onComplete; return this; }

	public LTDescr setIgnoreTimeScale(bool _ignore) { unscaled = _ignore; return this; }

	public LTDescr setUseEstimatedTime(bool _estimated) { unscaled = _estimated; return this; }

	public LTDescr setRepeat(int _repeat) { loops = _repeat; return this; }

	// Back and forth; forever unless a repeat count is set.
	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		if (loops == 0) loops = -1;
		return this;
	}

	public LTDescr setDelay(float _delay) { delay = _delay; return this; }

	// Advances by dt; true when the tween has ended (its last value applied).
	internal bool Step(float dt)
	{
		if (delay > 0)
		{
			delay -= dt;
			if (delay > 0) return false;
			dt = -delay;
		}
		if (apply == null) apply = begin();
		passed += dt;
		if (passed >= time)
		{
			if (loops == 0 || loops == 1)
			{
				apply(back ? 0 : 1);
				return true;
			}
			if (loops > 0) loops--;
			passed = time > 0 ? passed % time : 0;
			if (pingPong) back = !back;
		}
		float p = time > 0 ? passed / time : 1;
		apply(Ease(back ? 1 - p : p));
		return false;
	}

	float Ease(float r)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutQuad: return r * (2 - r);
			case LeanTweenType.easeInOutQuad: return r < 0.5f ? 2 * r * r : 1 - 2 * (1 - r) * (1 - r);
			case LeanTweenType.easeOutBack: r -= 1; return 1 + 2.70158f * r * r * r + 1.70158f * r * r;
			case LeanTweenType.easeInOutBack:
				const float c = 1.70158f * 1.525f;
				r *= 2;
				if (r < 1) return r * r * ((c + 1) * r - c) / 2;
				r -= 2;
				return (r * r * ((c + 1) * r + c) + 2) / 2;
			case LeanTweenType.easeOutBounce:
				if (r < 1 / 2.75f) return 7.5625f * r * r;
				if (r < 2 / 2.75f) { r -= 1.5f / 2.75f; return 7.5625f * r * r + 0.75f; }
				if (r < 2.5f / 2.75f) { r -= 2.25f / 2.75f; return 7.5625f * r * r + 0.9375f; }
				r -= 2.625f / 2.75f;
				return 7.5625f * r * r + 0.984375f;
			case LeanTweenType.easeInOutSine: return (1 - Mathf.Cos(Mathf.PI * r)) / 2;
			case LeanTweenType.easeInOutCubic: return r < 0.5f ? 4 * r * r * r : 1 - 4 * (1 - r) * (1 - r) * (1 - r);
		}
		return r;
	}
}
