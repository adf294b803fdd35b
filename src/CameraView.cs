/*
 * Owns the map camera: it moves and zooms it, keeps a CameraViewPort in step with it, and
 * broadcasts the visible area to listeners. Every public entry first tries checkReady, which moves
 * the state from UNREADY to IDLE once the camera, the viewport and MapUtils.mapSetting all exist.
 * Until then calls do nothing, return resolved promises or return null. Each camera change goes
 * through updateCameraView, which refreshes the viewport and raises the view-change events with
 * the margin-expanded boundaries; drag and zoom completion raise the view-complete events.
 */
using RSG;
using System.Linq;
using UnityEngine;

public class CameraView : Singleton<CameraView> {
	private const float DEFAULT_MOVE_DURATION_SECOND = 0.5f;

	public enum CameraViewState {
		UNREADY = -1,
		IDLE,
		MOVING,
	}

	/// <summary>
	/// The Async events are fire-and-forget, while the Sync events return promises; MoveTo chains
	/// the promise from the complete event.
	/// </summary>
	public delegate void OnViewChangeAsync(PixCoord[] viewBoundaries);
	public delegate void OnViewChangeCompleteAsync();
	public delegate RSG.IPromise OnViewChangeSync(PixCoord[] viewBoundaries);
	public delegate RSG.IPromise OnViewChangeCompleteSync();
	public static event OnViewChangeAsync ViewChangeAsync;
	public static event OnViewChangeCompleteAsync ViewChangeCompleteAsync;
	public static event OnViewChangeSync ViewChangeSync;
	public static event OnViewChangeCompleteSync ViewChangeCompleteSync;

	private Camera _camera;
	/// <summary>
	/// Fraction of the viewport's width and height added on each side of the cached boundaries; 0.3
	/// with a width of 100 widens each side by 30 before clipping to the map.
	/// </summary>
	public float viewMarginFactor = 0.3f;

	private CameraViewState _cameraViewState = CameraViewState.UNREADY;
	private CameraViewPort _cameraViewPort;

	/// <summary>
	/// Fetches the Camera on this object and creates the viewport only if they are not already set,
	/// then subscribes to drag and zoom completion; OnDestroy removes those subscriptions.
	/// </summary>
	protected override void Initialize() {
		if (_camera == null) {
			_camera = gameObject.GetComponent<Camera>();
		}
		if (_cameraViewPort == null) {
			_cameraViewPort = new CameraViewPort();
		}
		addListeners();
	}

	private void addListeners() {
		CameraDrag.DragComplete += emitOnViewChangeComplete;
		CameraZoom.ZoomComplete += emitOnViewChangeComplete;
	}

	private void removeListeners() {
		CameraDrag.DragComplete -= emitOnViewChangeComplete;
		CameraZoom.ZoomComplete -= emitOnViewChangeComplete;
	}

	void Start() {
		this.updateCameraView();
	}

	void OnDestroy() {
		this.removeListeners ();
	}

	public Camera camera {
		get {
			return _camera;
		}
	}

	/// <summary>
	/// Boundaries including the viewMarginFactor margin; HexBoundaries below gives the plain
	/// visible area. Both return null while not ready.
	/// </summary>
	public HexCoord[] HexCachedBoundaries {
		get {
			return getHexBoundaries(isCached: true);
		}
	}

	public HexCoord[] HexBoundaries {
		get {
			return getHexBoundaries(isCached: false);
		}
	}

	/// <summary>
	/// The target center is clamped to the map bounds first, so the camera moves only by the part
	/// that stays inside: with center (100, 50), delta (30, 0) and map right 110, the camera moves
	/// by (10, 0). A zero duration jumps at once; otherwise the state stays MOVING until the smooth
	/// animation resolves.
	/// </summary>
	public IPromise Move(Vector3 deltaPosition, float durationSeconds = 0f) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return Promise.Resolved();
			}
		}
		PixCoord boundedCenterPosition = calcBoundedCenterPosition(_cameraViewPort.Center + new PixCoord(deltaPosition));
		PixCoord deltaMapPosition = boundedCenterPosition - _cameraViewPort.Center;

		Vector3 beforeMove = this._camera.transform.position;
		Vector3 afterMove = this._camera.transform.position + (Vector3)deltaMapPosition;
		if (durationSeconds == 0f) {
			moveCamera(afterMove);
			updateCameraView();			
			return Promise.Resolved();
		}
		else {
			_cameraViewState = CameraViewState.MOVING;
			return Singleton<AnimationUtil>.Instance.AnimateMoveSmooth(
				beforeMove,
				afterMove,
				durationSeconds,
				moveCamera
			).Then (() => {
				_cameraViewState = CameraViewState.IDLE;
			});
		}
	}

	public IPromise MoveTo(HexCoord hexCoord, float durationSeconds = DEFAULT_MOVE_DURATION_SECOND) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return Promise.Resolved();
			}
		}
		PixCoord destPixCoord = hexCoord.ToPix ();
		// The current center is read as the viewport midpoint in map coordinates, so the move
		// delta is the destination minus the present center; the returned promise also waits for
		// the ViewChangeCompleteSync listeners.
		PixCoord nowPixCoord = MapUtils.ViewportToMapPixCoord(this._camera, new Vector2(0.5f,0.5f));
		return this.Move ((Vector3)(destPixCoord - nowPixCoord), durationSeconds: durationSeconds)
			.Then(() => {
				return emitOnViewChangeCompleteSync();
			});
	}

	public void Zoom(float newOrthoSize) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return;
			}
		}
		zoomCamera(newOrthoSize);
		updateCameraView();
		_cameraViewState = CameraViewState.IDLE;	
	}

	/// <summary>
	/// Takes boundary entries 0, 1 and 3 as the top-left, top-right and bottom-right of the
	/// margin-expanded area and rejects any hx outside the top-right to bottom-right span. Both hy
	/// limits are then shifted by (hx - topRight.hx) times the slope of the right edge, and hy is
	/// accepted between the rounded-up right limit and the rounded-down left limit.
	/// </summary>
	public bool IsInsideCameraViewPort(HexCoord hexCoord) {
		HexCoord[] hexBoundaries = getHexBoundaries();
		HexCoord topLeft = hexBoundaries[0];
		HexCoord topRight = hexBoundaries[1];
		HexCoord bottomRight = hexBoundaries[3];
		if(hexCoord.hx < topRight.hx || hexCoord.hx > bottomRight.hx) {
			return false;
		}

		float bottomDiagonalSlopeManFunc = (bottomRight - topRight).slope;
		float deltaRowFactor = (hexCoord.hx - topRight.hx) * bottomDiagonalSlopeManFunc;
		int a = Mathf.CeilToInt(topRight.hy + deltaRowFactor);
		int b = Mathf.FloorToInt(topLeft.hy + deltaRowFactor);
		return hexCoord.hy >= a && hexCoord.hy <= b;
	}

	/// <summary>
	/// Called only while UNREADY. Success is what makes the state IDLE, and the check repeats on
	/// each later call until it succeeds.
	/// </summary>
	private bool checkReady() {
		if (_camera == null) {
			return false;
		}
		if (this._cameraViewPort == null) {
			return false;
		}
		if (MapUtils.mapSetting == null) {
			return false;
		}
		_cameraViewState = CameraViewState.IDLE;
		return true;
	}

	private PixCoord[] getPixBoundaries(bool isCached = true) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return null;
			}
		}
		
		PixCoord[] cameraViewBoundaries = _cameraViewPort.GetBoundaries();

		MapSetting mapSetting = MapUtils.mapSetting;

		// The plain boundaries use no margin; both variants are then clipped so they do not extend
		// past the map's left, right, top and bottom.
		float viewMarginFactor = isCached ? this.viewMarginFactor : 0f;
		
		float expandedTopLeftX = cameraViewBoundaries[CameraViewPort.TOP_LEFT].x - viewMarginFactor * _cameraViewPort.Width;//좌
		float expandedBottomRightX = cameraViewBoundaries[CameraViewPort.BOTTOM_RIGHT].x + viewMarginFactor * _cameraViewPort.Width;//우
		
		float expandedTopLeftY = cameraViewBoundaries[CameraViewPort.TOP_LEFT].y - viewMarginFactor * _cameraViewPort.Height;//위
		float expandedBottomRightY = cameraViewBoundaries[CameraViewPort.BOTTOM_RIGHT].y + viewMarginFactor * _cameraViewPort.Height;//아래

		expandedTopLeftX =
			expandedTopLeftX < mapSetting.left ? mapSetting.left : expandedTopLeftX;
		expandedBottomRightX =
			expandedBottomRightX > mapSetting.right ? mapSetting.right : expandedBottomRightX;
		
		expandedTopLeftY =
			expandedTopLeftY < mapSetting.top ? mapSetting.top : expandedTopLeftY;
		expandedBottomRightY =
			expandedBottomRightY > mapSetting.bottom ? mapSetting.bottom : expandedBottomRightY;

		// The four corners are rebuilt from the two clipped extremes, so the result is an
		// axis-aligned rectangle indexed by CameraViewPort's corner constants.
		PixCoord[] ExpandedCameraViewBoundaries = new PixCoord[CameraViewPort.BOUNDARY_NUM];
		ExpandedCameraViewBoundaries[CameraViewPort.BOTTOM_LEFT] = new PixCoord (
			expandedTopLeftX, expandedBottomRightY);
		ExpandedCameraViewBoundaries[CameraViewPort.TOP_LEFT] = new PixCoord (
			expandedTopLeftX, expandedTopLeftY);
		ExpandedCameraViewBoundaries[CameraViewPort.BOTTOM_RIGHT] = new PixCoord (
			expandedBottomRightX, expandedBottomRightY);
		ExpandedCameraViewBoundaries[CameraViewPort.TOP_RIGHT] = new PixCoord (
			expandedBottomRightX, expandedTopLeftY);
		return ExpandedCameraViewBoundaries;
	}

	private HexCoord[] getHexBoundaries(bool isCached = true) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return null;
			}
		}
		return getPixBoundaries (isCached)
			.Select (pixBoundary => pixBoundary.ToHex ()).ToArray ();
	}
		
	/// <summary>
	/// Clamps each axis of the proposed center into the map's left-right and top-bottom range; when
	/// a range is empty or inverted, the center is pinned to its midpoint, so left 0 and right -20
	/// give x = -10.
	/// </summary>
	private PixCoord calcBoundedCenterPosition(PixCoord centerPosition) {
		MapSetting mapSetting = MapUtils.mapSetting;
		float minCenterX = mapSetting.left;
		float maxCenterX = mapSetting.right;
		float minCenterY = mapSetting.top;
		float maxCenterY = mapSetting.bottom;

		float adjustedCenterX = 
			(centerPosition.x < minCenterX) ? minCenterX : 
				(centerPosition.x > maxCenterX) ? maxCenterX :
				centerPosition.x;
		
		float adjustedCenterY = 
			(centerPosition.y < minCenterY) ? minCenterY : 
				(centerPosition.y > maxCenterY) ? maxCenterY :
				centerPosition.y;

		if (maxCenterX <= minCenterX) {
			adjustedCenterX = (minCenterX + maxCenterX) / 2F;
		}
		if (maxCenterY <= minCenterY) {
			adjustedCenterY = (minCenterY + maxCenterY) / 2F;
		}

		return new PixCoord(adjustedCenterX, adjustedCenterY);
	}


	/// <summary>
	/// Used both for instant moves and as the per-step callback of the move animation, so every
	/// animation step refreshes the viewport and raises view-change events.
	/// </summary>
	private void moveCamera(Vector3 newPosition) {
		if (_camera == null) {
			return;
		}

		this._camera.transform.position = newPosition;
		updateCameraView ();
	}

	private void zoomCamera(float newOrthoSize) {
		if (_camera == null) {
			return;
		}
		_camera.orthographicSize = newOrthoSize;
	}

	private void updateCameraView() {
		if (_camera == null) {
			return;
		}
		if (_cameraViewPort == null) {
			return;
		}
		this._cameraViewPort.UpdateBoundaries (this._camera);
		// getPixBoundaries is called with its default, so listeners receive the margin-expanded
		// boundaries.
		emitOnViewChange (getPixBoundaries());
	}

	private void emitOnViewChange(PixCoord[] viewBoundaries) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return;
			}
		}
		// The async event fires before the sync one; the promise from the sync listeners is not
		// awaited here.
		emitOnViewChangeAsync (viewBoundaries);
		emitOnViewChangeSync(viewBoundaries);
	}

	private void emitOnViewChangeComplete() {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return ;
			}
		}
		emitOnViewChangeCompleteAsync ();
		emitOnViewChangeCompleteSync();
	}

	private void emitOnViewChangeAsync(PixCoord[] viewBoundaries) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return ;
			}
		}

		if (ViewChangeAsync == null) {
			return;
		}
		ViewChangeAsync (viewBoundaries);
	}

	private void emitOnViewChangeCompleteAsync() {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return ;
			}
		}

		if (ViewChangeCompleteAsync == null) {
			return ;
		}
		ViewChangeCompleteAsync ();
	}

	private IPromise emitOnViewChangeSync(PixCoord[] viewBoundaries) {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return Promise.Resolved();
			}
		}
		
		if (ViewChangeSync == null) {
			return Promise.Resolved();
		}
		return ViewChangeSync(viewBoundaries);
	}

	private IPromise emitOnViewChangeCompleteSync() {
		if (_cameraViewState == CameraViewState.UNREADY) {
			if (!checkReady()) {
				return Promise.Resolved();
			}
		}

		if (ViewChangeCompleteSync == null) {
			return Promise.Resolved();
		}
		return ViewChangeCompleteSync();
	}

}
