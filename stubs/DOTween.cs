// Stand-in for DOTween (DG.Tweening), which is not served: tweens of positions, scale, rotation and
// image alpha on game time, with the eases, delay, relative values, snapping, OnComplete, sequences
// and Kill that the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, OutBack, OutBounce }

	public enum RotateMode { Fast, LocalAxisAdd }

	public abstract class Tween
	{
		internal float delay;
		internal bool relative, killed, completed, born;
		internal float elapsed;
		internal TweenCallback onComplete;

		internal abstract float Length { get; }
		internal abstract bool Dead { get; }
		// Plays the tween to local time t (its delay included); returns true once it has completed.
		internal abstract bool Goto(float t);

		internal void Complete()
		{
			completed = true;
			if (onComplete != null) {
				onComplete();
			}
		}
	}

	public class Tweener : Tween
	{
		internal Transform target;
		internal Func<float[]> get;
		internal Action<float[]> set;
		internal float[] end, from, to;
		internal float duration;
		internal Ease ease = Ease.OutQuad;
		internal bool snapping;
		// For rotations in RotateMode.Fast: turn the short way round.
		internal bool shortest;

		internal override float Length { get { return delay + duration; } }
		internal override bool Dead { get { return target.gameObject.destroyed; } }

		internal override bool Goto(float t)
		{
			if (completed) {
				return true;
			}
			if (t < delay) {
				return false;
			}
			if (from == null) {
				from = get();
				to = new float[from.Length];
				for (int i = 0; i < from.Length; i++) {
					to[i] = relative ? from[i] + end[i] : end[i];
					if (shortest && !relative) {
						float d = ((to[i] - from[i]) % 360 + 540) % 360 - 180;
						to[i] = from[i] + d;
					}
				}
			}
			float p = duration > 0 ? Math.Min(1f, (t - delay) / duration) : 1f;
			float e = Evaluate(ease, p);
			float[] v = new float[from.Length];
			for (int i = 0; i < v.Length; i++) {
				v[i] = from[i] + (to[i] - from[i]) * e;
				if (snapping) {
					v[i] = (float)Math.Round(v[i]);
				}
			}
			set(v);
			if (p >= 1f) {
				Complete();
			}
			return completed;
		}

		static float Evaluate(Ease ease, float t)
		{
			switch (ease) {
			case Ease.Linear:
				return t;
			case Ease.OutBack:
				const float s = 1.70158f;
				t -= 1;
				return t * t * ((s + 1) * t + s) + 1;
			case Ease.OutBounce:
				if (t < 1 / 2.75f) {
					return 7.5625f * t * t;
				} else if (t < 2 / 2.75f) {
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				} else if (t < 2.5f / 2.75f) {
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return -t * (t - 2);
			}
		}
	}

	public sealed class Sequence : Tween
	{
		internal List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		internal float length;

		internal override float Length { get { return delay + length; } }
		internal override bool Dead { get { return items.Exists(i => i.Value.Dead); } }

		internal override bool Goto(float t)
		{
			if (completed) {
				return true;
			}
			if (t < delay) {
				return false;
			}
			foreach (KeyValuePair<float, Tween> i in items.ToArray()) {
				if (killed) {
					return false;
				}
				if (t - delay >= i.Key && !i.Value.Goto(t - delay - i.Key)) {
					return false;
				}
			}
			if (t - delay >= length) {
				Complete();
			}
			return completed;
		}
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			tweens.Add(s);
			return s;
		}

		// A tween takes its start values in its first update, so settings chained after it count.
		internal static void Update(float dt)
		{
			foreach (Tween t in tweens.ToArray()) {
				if (t.killed || t.Dead) {
					tweens.Remove(t);
					continue;
				}
				if (t.born) {
					t.elapsed += dt;
				}
				t.born = true;
				try {
					if (t.Goto(t.elapsed)) {
						tweens.Remove(t);
					}
				} catch (Exception e) {
					tweens.Remove(t);
					Engine.Print(e);
				}
			}
		}

		internal static Tweener To(Transform target, Func<float[]> get, Action<float[]> set, float[] end, float duration)
		{
			Tweener t = new Tweener { target = target, get = get, set = set, end = end, duration = duration };
			tweens.Add(t);
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			Tweener tw = t as Tweener;
			// Only a Tweener takes an ease here; on a Sequence SetEase does nothing, where DOTween
			// eases the whole sequence.
			if (tw != null) {
				tw.ease = ease;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		// An appended tween plays only inside its sequence.
		public static Sequence Append(this Sequence s, Tween t)
		{
			DOTween.tweens.Remove(t);
			s.items.Add(new KeyValuePair<float, Tween>(s.length, t));
			s.length += t.Length;
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.length += interval;
			return s;
		}
	}

	public static class TweenExtensions
	{
		// Stops the tween without calling OnComplete.
		public static void Kill(this Tween t)
		{
			t.killed = true;
			Sequence s = t as Sequence;
			if (s != null) {
				s.items.ForEach(i => i.Value.Kill());
			}
		}
	}

	public static class ShortcutExtensions
	{
		static float[] A(params float[] v) { return v; }

		public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
		{
			Tweener tw = DOTween.To(t, () => A(t.position.x, t.position.y, t.position.z), v => t.position = new Vector3(v[0], v[1], v[2]), A(end.x, end.y, end.z), duration);
			tw.snapping = snapping;
			return tw;
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
		{
			Tweener tw = DOTween.To(t, () => A(t.localPosition.x, t.localPosition.y, t.localPosition.z), v => t.localPosition = new Vector3(v[0], v[1], v[2]), A(end.x, end.y, end.z), duration);
			tw.snapping = snapping;
			return tw;
		}

		public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
		{
			return DOTween.To(t, () => A(t.localPosition.x), v => t.localPosition.x = v[0], A(end), duration);
		}

		public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
		{
			return DOTween.To(t, () => A(t.localPosition.y), v => t.localPosition.y = v[0], A(end), duration);
		}

		public static Tweener DOScale(this Transform t, Vector3 end, float duration)
		{
			return DOTween.To(t, () => A(t.localScale.x, t.localScale.y, t.localScale.z), v => t.localScale = new Vector3(v[0], v[1], v[2]), A(end.x, end.y, end.z), duration);
		}

		public static Tweener DOScale(this Transform t, float end, float duration)
		{
			return t.DOScale(new Vector3(end, end, end), duration);
		}

		public static Tweener DOScaleY(this Transform t, float end, float duration)
		{
			return DOTween.To(t, () => A(t.localScale.y), v => t.localScale.y = v[0], A(end), duration);
		}

		// Only the z angle turns: the game is flat.
		public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
		{
			Tweener tw = DOTween.To(t, () => A(t.localEulerAngles.z), v => t.localEulerAngles.z = v[0], A(end.z), duration);
			tw.relative = mode == RotateMode.LocalAxisAdd;
			tw.shortest = mode == RotateMode.Fast;
			return tw;
		}

		public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
		{
			// DOTween's DORotate turns the world rotation; this stub turns the local z angle,
			// which matches only when no parent is rotated.
			return t.DOLocalRotate(end, duration, mode);
		}

		public static Tweener DOFade(this Image image, float end, float duration)
		{
			return DOTween.To(image.transform, () => A(image.color.a), v => image.color.a = v[0], A(end), duration);
		}
	}
}

namespace DG.Tweening.Core { }
namespace DG.Tweening.Plugins.Options { }
