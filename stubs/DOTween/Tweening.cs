// Stands in for DOTween (DG.Tweening): tweens of a Transform's position, scale and rotation run over the host's frames
// (Host.OnFrame, Time.deltaTime), with delay, yoyo loops, the eases src uses, pause, kill, and OnComplete at the end.
// Written from its callers in src.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { OutQuad, InExpo, InOutSine }

	public enum LoopType { Yoyo }

	public enum RotateMode { Fast, FastBeyond360 }

	public class Tween
	{
		static readonly List<Tween> all = new List<Tween>();

		internal Transform target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType? loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool paused;
		internal TweenCallback onComplete;
		internal Func<Action<float>> begin;   // reads the start values when the tween starts, returns the setter for a progress 0..1
		Action<float> apply;

		static Tween()
		{
			Host.OnFrame += Tick;
			Host.OnReset += all.Clear;
		}

		internal static Tweener Make(Transform target, float duration, Func<Action<float>> begin)
		{
			var t = new Tweener { target = target, duration = duration, begin = begin };
			all.Add(t);
			return t;
		}

		internal static int Pause(Transform target)
		{
			var found = all.FindAll(t => t.target == target && !t.paused);
			found.ForEach(t => t.paused = true);
			return found.Count;
		}

		// A killed tween loses its target, so the next frame drops it.
		internal static int Kill(Transform target)
		{
			var found = all.FindAll(t => t.target == target);
			found.ForEach(t => t.target = null);
			return found.Count;
		}

		// A tween created during a frame first moves on the next one; a zero-length tween ends there. An exception
		// from OnComplete is logged and the frame goes on.
		static void Tick()
		{
			foreach (var t in all.ToArray())
			{
				if (t.target == null) { all.Remove(t); continue; }
				if (t.paused) continue;
				t.elapsed += Time.deltaTime;
				if (t.elapsed < t.delay) continue;
				if (t.apply == null) t.apply = t.begin();
				float time = t.elapsed - t.delay;
				int cycle = t.duration > 0 ? (int)(time / t.duration) : t.loops;
				bool done = cycle >= t.loops;
				float p = done ? 1 : time / t.duration - cycle;
				if (done) cycle = t.loops - 1;
				if (t.loopType == LoopType.Yoyo && cycle % 2 == 1) p = 1 - p;
				t.apply(Eased(t.ease, p));
				if (!done) continue;
				all.Remove(t);
				try { if (t.onComplete != null) t.onComplete(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static float Eased(Ease ease, float p)
		{
			switch (ease)
			{
				case Ease.InExpo: return p == 0 ? 0 : MathF.Pow(2, 10 * (p - 1));
				case Ease.InOutSine: return -(MathF.Cos(MathF.PI * p) - 1) / 2;
				default: return p * (2 - p);
			}
		}
	}

	public class Tweener : Tween
	{
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
	}

	public static class ShortcutExtensions
	{
		static float Snap(float v, bool snapping) { return snapping ? MathF.Round(v) : v; }

		static Vector3 Lerp(Vector3 a, Vector3 b, float p, bool snapping = false)
		{
			return new Vector3(Snap(a.x + (b.x - a.x) * p, snapping), Snap(a.y + (b.y - a.y) * p, snapping), Snap(a.z + (b.z - a.z) * p, snapping));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return Tween.Make(target, duration, () => { var s = target.localScale; return p => target.localScale = Lerp(s, new Vector3(endValue, endValue, endValue), p); });
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Tween.Make(target, duration, () => { var s = target.position; return p => target.position = Lerp(s, endValue, p, snapping); });
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Tween.Make(target, duration, () => { var s = target.localPosition; return p => target.localPosition = Lerp(s, endValue, p, snapping); });
		}

		// The X and Y moves set only their own axis, so both can run on one transform at once.
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Tween.Make(target, duration, () => { float s = target.localPosition.x; return p => { var v = target.localPosition; v.x = Snap(s + (endValue - s) * p, snapping); target.localPosition = v; }; });
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Tween.Make(target, duration, () => { float s = target.localPosition.y; return p => { var v = target.localPosition; v.y = Snap(s + (endValue - s) * p, snapping); target.localPosition = v; }; });
		}

		// RotateMode.Fast: each angle turns the short way round.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Tween.Make(target, duration, () =>
			{
				var s = target.localEulerAngles;
				// RotateMode.FastBeyond360: from the angles as read (0 to 360) to the end values, full turns and all.
				if (mode == RotateMode.FastBeyond360) { s = new Vector3(s.x % 360, s.y % 360, s.z % 360); return p => target.localEulerAngles = Lerp(s, endValue, p); }
				Func<float, float, float> shortest = (a, b) => ((b - a) % 360 + 540) % 360 - 180;
				var e = new Vector3(s.x + shortest(s.x, endValue.x), s.y + shortest(s.y, endValue.y), s.z + shortest(s.z, endValue.z));
				return p => target.localEulerAngles = Lerp(s, e, p);
			});
		}

		// Pauses the tweens of the component's transform; returns how many were paused.
		public static int DOPause(this Component target)
		{
			return Tween.Pause(target.transform);
		}

		// Kills the tweens of the component's transform; returns how many were killed.
		public static int DOKill(this Component target, bool complete = false)
		{
			return Tween.Kill(target.transform);
		}
	}
}
