/*
 * Turns screen pan gestures into camera moves: while enabled it listens to InputManager pan events
 * and moves the CameraView singleton by each pan delta. On release it plays a decaying momentum
 * scroll, then raises DragComplete, which CameraView listens to.
 */
using RSG;
using UnityEngine;

public class CameraDrag : MonoBehaviour {
	public delegate void OnDragComplete();
	public static event OnDragComplete DragComplete;

	public float scrollSpeed = 1.0f;
	public bool allowScrollMomentum = true;
	public float maxMomentum = 70.0f;
	public float momentumDuration = 0.4f;

	private void addListeners() {
		InputManager.ScreenPan += onPan;
		InputManager.ScreenPanCompleted += onPanCompleted; 
	}

	private void removeListeners() {
		InputManager.ScreenPan -= onPan;
		InputManager.ScreenPanCompleted -= onPanCompleted; 
	}

	private void onPan(Vector3 screenPosition, Vector3 deltaPosition) {
		// Both the delta and the screen origin are mapped to map space and subtracted, so the
		// result is a map distance at the current zoom; it is negated so the map follows the
		// pointer.
		Vector3 scrollDirection = (Vector3)(
			MapUtils.ScreenToMapCoord(Singleton<CameraView>.Instance.camera, (Vector2)deltaPosition)
			-
			MapUtils.ScreenToMapCoord(Singleton<CameraView>.Instance.camera, (Vector2)Vector3.zero));

		Singleton<CameraView>.Instance.Move(scrollSpeed * -1f * scrollDirection);
	}

	private void onPanCompleted(Vector3 screenPosition, Vector3 deltaPosition) {
		addMomentum(screenPosition, deltaPosition)
		.Then(() => {
			if (DragComplete != null) {
				DragComplete();
			}
		});
	}

	private void OnEnable() {
		addListeners();
	}

	private void OnDisable() {
		removeListeners();
	}

	private IPromise addMomentum(Vector3 screenPosition, Vector3 deltaPosition) {
		if (!allowScrollMomentum) {
			return Promise.Resolved();
		}

		if (deltaPosition == Vector3.zero) {
			return Promise.Resolved();
		}

		// Example with maxMomentum 70: a release delta of (120, -30) becomes (70, -30), which is
		// animated down to zero over momentumDuration, with each step fed back into onPan.
		float momentumX = Mathf.Clamp(deltaPosition.x, -maxMomentum, maxMomentum);
		float momentumY = Mathf.Clamp(deltaPosition.y, -maxMomentum, maxMomentum);
		Vector3 momentum = new Vector3(momentumX, momentumY, 0f);

		System.Action<Vector3> update = delegate(Vector3 deltaPos) {
			onPan(screenPosition, deltaPos);
		};
		return Singleton<AnimationUtil>.Instance.AnimateMoveSmooth(
			momentum,
			Vector3.zero,
			momentumDuration,
			update
		);
	}
}
