// Working replacement for the LeanTween library: tweens of values, scale, local position and text
// alpha that run over time, ticked once a frame by the engine's loop, with eases, delays, ping-pong
// loops, completion, cancelling and unscaled time. A tween whose GameObject is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
	linear,
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeInQuint,
	easeOutQuint
}

public class LTDescr
{
	public int id;
	internal GameObject owner;
	internal float time, delay, passed;
	internal int loops;
	internal bool ignoreTimeScale, started;
	internal LeanTweenType ease;
	internal Action begin;
	internal Action<float> apply;
	internal Action complete;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	/// <summary>Goes to the end and back, that many times; -1 repeats until cancelled.</summary>
	public LTDescr setLoopPingPong(int count = -1) { loops = count; return this; }
	public LTDescr setOnComplete(Action onComplete) { complete = onComplete; return this; }
	public LTDescr setDelay(float seconds) { delay = seconds; return this; }
	public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }

	private float Eased(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case LeanTweenType.easeInQuint: return t * t * t * t * t;
			case LeanTweenType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
			default: return t;
		}
	}

	/// <summary>
	/// Moves the tween on by dt seconds; true once it has ended.
	/// </summary>
	internal bool Update(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return false;
			dt = -delay;
		}
		if (!started)
		{
			started = true;
			if (begin != null) begin();
		}
		passed += dt;
		int legs = loops == 0 ? 1 : 2 * loops;
		int leg = time > 0f ? (int)(passed / time) : legs;
		bool done = loops >= 0 && leg >= legs;
		float t = done ? (legs == 1 ? 1f : 0f) : (passed - leg * time) / time;
		if (!done && leg % 2 == 1) t = 1f - t;
		if (apply != null) apply(Eased(t));
		if (done && complete != null) complete();
		return done;
	}
}

public static class LeanTween
{
	private static List<LTDescr> s_tweens = new List<LTDescr>();
	private static int s_lastId;

	private static LTDescr Add(GameObject owner, float time, Action begin, Action<float> apply)
	{
		LTDescr tween = new LTDescr { id = ++s_lastId, owner = owner, time = time, begin = begin, apply = apply };
		s_tweens.Add(tween);
		return tween;
	}

	internal static void Tick()
	{
		foreach (LTDescr tween in s_tweens.ToArray())
		{
			if (!s_tweens.Contains(tween)) continue;
			bool ended = (tween.owner != null && !tween.owner) || tween.Update(tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
			if (ended) s_tweens.Remove(tween);
		}
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, null, t => callOnUpdate(from + (to - from) * t));
	}

	public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
	{
		return Add(gameObject, time, null, t => callOnUpdate(from + (to - from) * t));
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(null, 0f, null, null).setDelay(delayTime).setOnComplete(callback);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Vector3 from = Vector3.zero;
		return Add(gameObject, time, () => from = gameObject.transform.localScale, t => gameObject.transform.localScale = from + (to - from) * t);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		return MoveLocal(gameObject, 0, to, time);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return MoveLocal(gameObject, 1, to, time);
	}

	/// <summary>
	/// Moves the local position along x (axis 0) or y (axis 1).
	/// </summary>
	private static LTDescr MoveLocal(GameObject gameObject, int axis, float to, float time)
	{
		float from = 0f;
		Transform transform = gameObject.transform;
		return Add(gameObject, time, () => from = axis == 0 ? transform.localPosition.x : transform.localPosition.y, t =>
		{
			Vector3 position = transform.localPosition;
			if (axis == 0) position.x = from + (to - from) * t;
			else position.y = from + (to - from) * t;
			transform.localPosition = position;
		});
	}

	public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
	{
		Text text = rectTransform.GetComponent<Text>();
		float from = 0f;
		return Add(rectTransform.gameObject, time, () => from = text.color.a, t =>
		{
			Color color = text.color;
			color.a = from + (to - from) * t;
			text.color = color;
		});
	}

	public static void cancel(int id)
	{
		s_tweens.RemoveAll(t => t.id == id);
	}

	public static void cancel(GameObject gameObject)
	{
		s_tweens.RemoveAll(t => t.owner == gameObject);
	}
}
