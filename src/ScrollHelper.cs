/*
 * Turns drag input into a scroll offset that resists being pulled past its clamp bounds, then
 * flings and springs back after release. The caller passes drag positions to OnDragBegan,
 * OnDragMove and OnDragEnded and calls Update each frame. The fling runs as a coroutine on the
 * caller's MonoBehaviour and shares the offset and velocity fields with the drag methods.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class ScrollHelper {
	/// <summary>
	/// The infinite defaults leave each axis unclamped until bounds are set.
	/// </summary>
	public Vector3 ClampMinOffset = new Vector3(Single.NegativeInfinity, Single.NegativeInfinity);
	public Vector3 ClampMaxOffset = new Vector3(Single.PositiveInfinity, Single.PositiveInfinity);
	public float MaxOffset = 50f;
	public float BounceTime = 0.6f;
	public float Deacceleration = 50;
	public float DragDelay = 0.07f;
	public float OverScrollAccelMultiplier = 2.5f;
	public float InertiaStopSpeed = 0.01f;
	public bool Horizontal = true;
	public bool Vertical = true;

	Vector3 offset;
	public Vector3 TargetOffset;
	Vector3 OffsetVelocity;
	float touchBegan;
	Vector3 previousPosition;
	Vector3 vel;
	IEnumerator inertiaCoroutine;

	public Vector3 Offset {
		get { return offset; }
		// Setting Offset also sets TargetOffset, so Update eases only toward a TargetOffset that
		// is assigned on its own.
		set { TargetOffset = offset = value; }
	}

	VelocityTracker velocityTracker = new VelocityTracker();

	public void OnDragBegan(Vector3 position) {
		previousPosition = position;
		touchBegan = Time.time;

		velocityTracker.Reset();
		velocityTracker.AddPoint(position, Time.time);
	}

	public void OnDragEnded(MonoBehaviour context, Vector3 position) {
		vel = velocityTracker.ComputeCurrentVelocity(1);
		// A fling still running is stopped first, so only one inertia moves the offset.
		Stop(context);
		context.StartCoroutine(inertiaCoroutine = Inertia());
	}

	public void OnDragMove(MonoBehaviour context, Vector3 position) {
		velocityTracker.AddPoint(position, Time.time);

		// While a fling is still running, drag movement is held back for DragDelay seconds after
		// the touch begins. Once movement is applied, it stops the fling.
		if (Time.time - touchBegan > DragDelay || inertiaCoroutine == null) {
			if (inertiaCoroutine != null) {
				context.StopCoroutine(inertiaCoroutine);
				inertiaCoroutine = null;
			}
			Vector3 diff = position - previousPosition;
			if (!Horizontal) diff.x = 0;
			if (!Vertical)   diff.y = 0;
			diff.z = 0;
			Offset = Elastic(Offset, ClampedOffset, diff);
		}

		previousPosition = position;
	}

	public void Update() {
		if (TargetOffset != Offset) {
			if (Vector3.Distance(TargetOffset, Offset) < 0.05f)
				offset = TargetOffset;
			else
				offset = Vector3.SmoothDamp(Offset, TargetOffset, ref OffsetVelocity, 0.2f);
		}
	}

	public void Stop(MonoBehaviour context) {
		if (inertiaCoroutine != null) {
			context.StopCoroutine(inertiaCoroutine);
			inertiaCoroutine = null;
		}
	}

	/// <summary>
	/// Resistance applies only when moving further away from target. A move back toward it, or a
	/// move starting exactly on it, passes through in full. For example, with max 50, a value 25
	/// past target and a diff of 10 give delta 0.5 and damping (cos(π/2)+1)/2 = 0.5, so the value
	/// moves 5. At 50 or more past target, damping is 0 and the value stops.
	/// </summary>
	static float Elastic(float value, float target, float max, float diff) {
		if (value == target || Mathf.Sign(diff) != Mathf.Sign(value - target))
			return value + diff;

		float delta = Mathf.Min(Mathf.Abs(value - target) / max, 1);
		float damping = Mathf.Max((Mathf.Cos(delta * Mathf.PI) + 1) / 2, 0);
		return value + diff * damping;
	}

	Vector3 Elastic(Vector3 value, Vector3 target, Vector3 diff) {
		return new Vector3(
			Elastic(value.x, target.x, MaxOffset, diff.x), 
			Elastic(value.y, target.y, MaxOffset, diff.y), 
			value.z
		);
	}

	Vector3 ClampedOffset {
		get { return ClampOffset(Offset); }
	}

	public Vector3 ClampOffset(Vector3 target) {
		if (Horizontal)
			target.x = Mathf.Clamp(target.x, ClampMinOffset.x, ClampMaxOffset.x);
		if (Vertical)
			target.y = Mathf.Clamp(target.y, ClampMinOffset.y, ClampMaxOffset.y);
		return target;
	}

	IEnumerator Inertia() {
		IEnumerator horizontal = null, vertical = null;
		if (Horizontal) horizontal = AxisInertia(v => v.x, (v, x) => { v.x = x; return v; });
		if (Vertical)   vertical   = AxisInertia(v => v.y, (v, y) => { v.y = y; return v; });

		bool horizontalRunning = Horizontal;
		bool verticalRunning = Vertical;
		// Both axis coroutines advance once per frame in lockstep until each one has finished.
		while (horizontalRunning || verticalRunning) {
			if (horizontalRunning) horizontalRunning = horizontal.MoveNext();
			if (verticalRunning)   verticalRunning   = vertical  .MoveNext();

			yield return null;
		}
	}

	IEnumerator AxisInertia(Func<Vector3, float> gett, Func<Vector3, float, Vector3> sett) {
		float sign = Mathf.Sign(gett(vel));

		// An axis runs the fling phase only when it is out of bounds or still moving faster than
		// InertiaStopSpeed.
		if (gett(Offset) != gett(ClampedOffset) || gett(vel) * sign > InertiaStopSpeed) {
			float acceleration = -sign * Deacceleration;

			while (gett(vel) * sign > InertiaStopSpeed) {
				// The multiplier compounds on every frame spent out of bounds, so braking grows
				// quickly past the clamp.
				if (gett(Offset) != gett(ClampedOffset))
					acceleration *= OverScrollAccelMultiplier;

				// A velocity that has crossed zero is set to zero, which ends the loop at its next
				// check.
				if (gett(vel) * sign < 0)
					vel = sett(vel, 0);
				Offset = sett(Offset, gett(Offset) + gett(vel) * Time.deltaTime);
				vel    = sett(vel, gett(vel) + acceleration * Time.deltaTime);

				yield return null;
			}

			vel = sett(vel, 0);
		}

		// Returns to the clamp bound over BounceTime with circular easing, then lands exactly on
		// it.
		if (gett(Offset) != gett(ClampedOffset)) {
			vel = sett(vel, 0);

			float bounceStart = Time.time;

			float start = gett(Offset);
			float target = gett(ClampedOffset);
			while (Time.time - bounceStart < BounceTime) {
				float t = Mathf.Min(1, (Time.time - bounceStart) / BounceTime);
				t = Tween.CircEaseInOut(t, 0, 1, 1);
				Offset = sett(Offset, Mathf.Lerp(start, target, t));

				yield return null;
			}

			Offset = sett(Offset, gett(ClampedOffset));
		}
	}
}
