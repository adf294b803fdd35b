/*
 * Turns TouchScript gestures into static pan, zoom and tap events. Nothing is sent while the
 * pointer is over an EventSystem UI object or isBypassAllEvent is set. A small state machine keeps
 * the order: a transform must begin before its moves are forwarded, and completion is sent only
 * after at least one move. Touching UI cancels the sequence. A move that drifts onto UI sends the
 * completion events first, so listeners can finish. Taps fire only when no transform is under way.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using TouchScript.Gestures;

public class InputManager : Singleton<InputManager>
{
	private enum INPUT_STATE
	{
		CANCELED = 0,
		BEGAN = 1, 
		MOVING = 2,
		ENDED = 3
	}

	public delegate void OnScreenPanStarted(Vector3 screenPosition, Vector3 deltaPosition);
	public delegate void OnScreenPan(Vector3 screenPosition, Vector3 deltaPosition);
	public delegate void OnSCreenPanCompleted(Vector3 screenPosition, Vector3 deltaPosition);

	public delegate void OnScreenZoom(float deltaScale);
	public delegate void OnScreenZoomCompleted(float deltaScale);
	
	public delegate void OnScreenClick(Vector3 screenPosition);

	public static event OnScreenPanStarted ScreenPanStarted;
	public static event OnScreenPan ScreenPan;
	public static event OnSCreenPanCompleted ScreenPanCompleted;

	public static event OnScreenZoom ScreenZoom;
	public static event OnScreenZoomCompleted ScreenZoomCompleted;

	public static event OnScreenClick ScreenClick;
	
	public ScreenTransformGesture screenTransformGesture;
	public TapGesture oneTapGesture;
	
	/// <summary>
	/// Starts at its default, CANCELED (0), so the first transform or tap is accepted.
	/// </summary>
	private INPUT_STATE _currentState;
	/// <summary>
	/// When true, every handler returns before touching the state, so the state is left as it was
	/// when bypassing began.
	/// </summary>
	public bool isBypassAllEvent;

	public void IsBypassAllEvent(bool isBypass)
	{
		isBypassAllEvent = isBypass;
	}

	#region listener handlers
	private void screenTransformStartedHandler(object sender, EventArgs e)
	{
		if(isBypassAllEvent) return;
		if(isPointerOverUIObject())
		{
			_currentState = INPUT_STATE.CANCELED;
		}
		else if(_currentState == INPUT_STATE.CANCELED || _currentState == INPUT_STATE.ENDED)
		{
			_currentState = INPUT_STATE.BEGAN;
			emitTransformStartedEvent();
		}
	}

	private void screenTransformedHandler(object sender, EventArgs e)
	{
		if(isBypassAllEvent) return;
		if(isPointerOverUIObject())
		{
			// Completion is sent before cancelling, so pan and zoom listeners still get their end
			// event.
			if(_currentState == INPUT_STATE.MOVING) emitTransformCompletedEvent();
			_currentState = INPUT_STATE.CANCELED;
		}
		else if(_currentState == INPUT_STATE.BEGAN || _currentState == INPUT_STATE.MOVING)
		{
			_currentState = INPUT_STATE.MOVING;
			emitTransformedEvent();
		}
	}

	private void screenTransformCompletedHandler(object sender, EventArgs e)
	{
		if(isBypassAllEvent) return;
		if(isPointerOverUIObject())
		{
			_currentState = INPUT_STATE.CANCELED;
		}
		else if(_currentState == INPUT_STATE.MOVING)
		{
			// ENDED, like CANCELED, lets both a new transform and a tap start.
			_currentState = INPUT_STATE.ENDED;
			emitTransformCompletedEvent();
		}
	}

	private void oneTapHander(object sender, EventArgs e)
	{
		if(isBypassAllEvent) return;
		if(isPointerOverUIObject())
		{
			_currentState = INPUT_STATE.CANCELED;
		}
		else if(_currentState == INPUT_STATE.CANCELED || _currentState == INPUT_STATE.ENDED)
		{
			// Reached only from CANCELED or ENDED, so a tap during a pan or pinch in progress is
			// ignored.
			_currentState = INPUT_STATE.ENDED;
			emitOneTapEvent();
		}
	}
	#endregion

	#region Emitters
	private void emitTransformStartedEvent()
	{
		if(ScreenPanStarted != null) ScreenPanStarted(screenTransformGesture.ScreenPosition, screenTransformGesture.DeltaPosition);
	}

	private void emitTransformedEvent()
	{
		// Pan and zoom are sent independently for the same frame: pan only if the position moved,
		// zoom only if the scale is not exactly 1.
		if(!screenTransformGesture.DeltaPosition.Equals(Vector3.zero) && ScreenPan != null) ScreenPan(screenTransformGesture.ScreenPosition, screenTransformGesture.DeltaPosition);
		if(screenTransformGesture.DeltaScale != 1 && ScreenZoom != null) ScreenZoom(screenTransformGesture.DeltaScale);
	}

	private void emitTransformCompletedEvent()
	{
		if(!screenTransformGesture.DeltaPosition.Equals(Vector3.zero) && ScreenPanCompleted != null) ScreenPanCompleted(screenTransformGesture.ScreenPosition, screenTransformGesture.DeltaPosition);
		// The same filters apply at the end, so a gesture whose last DeltaScale is exactly 1 sends
		// no ScreenZoomCompleted.
		if(screenTransformGesture.DeltaScale != 1 && ScreenZoomCompleted != null) ScreenZoomCompleted(screenTransformGesture.DeltaScale);
	}

	private void emitOneTapEvent()
	{
		if(ScreenClick != null) ScreenClick(oneTapGesture.ScreenPosition);
	}
	#endregion

	private bool isPointerOverUIObject()
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		// Any raycast hit at the current mouse position, from any EventSystem raycaster, counts as
		// being over UI.
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

    private void OnEnable()
	{
		if(screenTransformGesture != null) 
		{
			screenTransformGesture.TransformStarted += new EventHandler<EventArgs>(screenTransformStartedHandler);
			screenTransformGesture.Transformed += new EventHandler<EventArgs>(screenTransformedHandler);
			screenTransformGesture.TransformCompleted += new EventHandler<EventArgs>(screenTransformCompletedHandler);
		}
		if(oneTapGesture != null) oneTapGesture.Tapped += new EventHandler<EventArgs>(oneTapHander);
	}

	private void OnDisable()
	{
		if(screenTransformGesture != null) 
		{
			// New delegate instances still unsubscribe, because delegates with the same target and
			// method compare equal.
			screenTransformGesture.TransformStarted -= new EventHandler<EventArgs>(screenTransformStartedHandler);
			screenTransformGesture.Transformed -= new EventHandler<EventArgs>(screenTransformedHandler);
			screenTransformGesture.TransformCompleted -= new EventHandler<EventArgs>(screenTransformCompletedHandler);
		}
		if(oneTapGesture != null) oneTapGesture.Tapped -= new EventHandler<EventArgs>(oneTapHander);
	}
}
