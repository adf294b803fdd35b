// Stand-in for TouchScript (multi-touch gesture library): the gesture components InputManager listens to.
// No touch input exists here; a test raises gestures with the Raise* methods, which fire the events at once.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		public Vector2 ScreenPosition { get; protected set; }
	}

	public class TapGesture : Gesture
	{
		public event EventHandler<EventArgs> Tapped;

		public void RaiseTap(Vector2 screenPosition)
		{
			ScreenPosition = screenPosition;
			if (Tapped != null) Tapped(this, EventArgs.Empty);
		}
	}

	public class ScreenTransformGesture : Gesture
	{
		public Vector3 DeltaPosition { get; private set; }
		public float DeltaScale { get; private set; } = 1f;

		public event EventHandler<EventArgs> TransformStarted;
		public event EventHandler<EventArgs> Transformed;
		public event EventHandler<EventArgs> TransformCompleted;

		public void RaiseTransformStarted(Vector2 screenPosition)
		{
			ScreenPosition = screenPosition;
			DeltaPosition = Vector3.zero;
			DeltaScale = 1f;
			if (TransformStarted != null) TransformStarted(this, EventArgs.Empty);
		}

		public void RaiseTransformed(Vector2 screenPosition, Vector3 deltaPosition, float deltaScale)
		{
			ScreenPosition = screenPosition;
			DeltaPosition = deltaPosition;
			DeltaScale = deltaScale;
			if (Transformed != null) Transformed(this, EventArgs.Empty);
		}

		// Completed reports the deltas of the last step, as the library does.
		public void RaiseTransformCompleted()
		{
			if (TransformCompleted != null) TransformCompleted(this, EventArgs.Empty);
		}

		public void RaiseTransform(Vector2 screenPosition, Vector3 deltaPosition, float deltaScale)
		{
			RaiseTransformStarted(screenPosition);
			RaiseTransformed(screenPosition, deltaPosition, deltaScale);
			RaiseTransformCompleted();
		}
	}
}
