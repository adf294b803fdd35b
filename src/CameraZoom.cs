/*
 * Turns pinch deltas from InputManager into changes of the camera's orthographic size. Each delta
 * is averaged with up to two earlier ones, the current size is divided by that average, and the
 * result is clamped to the min/max zoom range. When the pinch ends, the last delta is clamped to
 * the momentum range and animated back to 1 through the same onZoom handler. After that the queue
 * is cleared and ZoomComplete fires. Listeners are attached only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using RSG;

public class CameraZoom : MonoBehaviour
{
	private const int RUNNING_AVG_QUEUE_SIZE = 3;
	private Queue<float> _deltaScaleQueue = new Queue<float>();

	public float maxOrthoZoomSize = 20f;
	public float minOrthoZoomSize = 5f;
	
	public bool allowZoomMomentum = true;
	public float maxMomentum = 1.1f;
	public float minMomentum = 0.9f;
	public float momentumDuration = 0.4f;

	public delegate void OnZoomComplete();
	public static event OnZoomComplete ZoomComplete;

	#region Listeners
	private void addListeners()
	{
		InputManager.ScreenZoom += onZoom;
		InputManager.ScreenZoomCompleted += onZoomCompleted;
	}

	private void removeListeners()
	{
		InputManager.ScreenZoom -= onZoom;
		InputManager.ScreenZoomCompleted -= onZoomCompleted;
	}
	#endregion

	#region Handlers
	private void onZoom(float deltaScale)
	{
		// A delta above 1 shrinks the size and zooms in; for example, size 10 divided by an
		// average of 1.25 gives 8.
		float orthoSize = Mathf.Clamp(CameraView.Instance.camera.orthographicSize / calcRunningAvgDeltaSize(deltaScale), minOrthoZoomSize, maxOrthoZoomSize);
		CameraView.Instance.Zoom(orthoSize);
	}

	private void onZoomCompleted(float deltaScale)
	{
		addMomentum(deltaScale).Then(() => 
		{
			_deltaScaleQueue.Clear();
			if(ZoomComplete != null) ZoomComplete();
		});
	}
	#endregion

	#region Event function
	private float calcRunningAvgDeltaSize(float deltaSize)
	{
		if(_deltaScaleQueue.Count == RUNNING_AVG_QUEUE_SIZE) _deltaScaleQueue.Dequeue();
		_deltaScaleQueue.Enqueue(deltaSize);

		float sum = 0;
		foreach(float item in _deltaScaleQueue) sum += item;
		// A zero sum becomes 1, so the returned average is never zero and onZoom never divides by
		// it.
		sum = sum != 0 ? sum : 1;

		return sum / _deltaScaleQueue.Count; // delta avg
	}

	private void OnEnable()
	{
		addListeners();
	}

	private void OnDisable()
	{
		removeListeners();
	}
	#endregion
	
	private IPromise addMomentum(float deltaScale)
	{
		if(!allowZoomMomentum) return Promise.Resolved();
		// A delta of exactly 1 means no scale change, so there is nothing to carry on and the
		// promise resolves at once.
		if(deltaScale == 1) return Promise.Resolved();

		float deltaScaleTo = Mathf.Clamp(deltaScale, minMomentum, maxMomentum);
		return AnimationUtil.Instance.AnimateChangeSmooth(deltaScaleTo, 1f, momentumDuration, onZoom);
	}
}
