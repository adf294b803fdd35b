/*
 * Keeps ocean grid tiles covering the camera view. On each asynchronous camera view change, the
 * view corners are turned into grid coordinates. A tile is created for each cell in the new
 * rectangle that has none yet, and tiles in the previous rectangle but outside the new one are
 * destroyed and forgotten. Tiles live in a dictionary keyed by the grid coordinate's string key,
 * and the previous and current rectangles are kept between calls to decide what to remove.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class OceanManager : MonoBehaviour
{
	private Dictionary<string, OceanGrid> _allOceanGrids = new Dictionary<string, OceanGrid>();
	private PixCoord[] _currOceanGridBounds;
	private PixCoord[] _prevOceanGridBounds;

	void Awake()
	{
		addListeners();
	}

	void OnDestroy()
	{
		removeListeners();
	}

	private void addListeners()
	{
		CameraView.ViewChangeAsync += cameraViewChange;
	}

	private void removeListeners()
	{
		CameraView.ViewChangeAsync -= cameraViewChange;
	}

	private void cameraViewChange(PixCoord[] viewBoundaries)
	{
		updateOceanGridBounds(calcOceanGridBounds(viewBoundaries));
		updateOceanGrid();
	}

	private PixCoord[] calcOceanGridBounds(PixCoord[] viewBoundaries)
	{
		return viewBoundaries.Select(b => {
			// Each corner is divided by the ocean grid spacing from the map setting, so mapSetting
			// must be set whenever the camera moves.
			return (b / MapUtils.mapSetting.oceanGridDistance).round;
		}).ToArray();
	}

	private void updateOceanGridBounds(PixCoord[] oceanGridBounds)
	{
		_prevOceanGridBounds = _currOceanGridBounds;
		_currOceanGridBounds = oceanGridBounds;
	}

	private void updateOceanGrid()
	{
		int xMin = (int)_currOceanGridBounds[CameraViewPort.TOP_LEFT].x;
		int xMax = (int)_currOceanGridBounds[CameraViewPort.BOTTOM_RIGHT].x;
		int yMin = (int)_currOceanGridBounds[CameraViewPort.TOP_LEFT].y;
		int yMax = (int)_currOceanGridBounds[CameraViewPort.BOTTOM_RIGHT].y;

		// Both ranges are inclusive: corners (0,0) and (2,1) cover 3 by 2, or 6 cells.
		for (int ix = xMin; ix <= xMax; ix++) {
			for (int iy = yMin; iy <= yMax; iy++) {
				PixCoord pixCoord = new PixCoord(ix, iy);
				if (!getOceanGrid(pixCoord)) {
					registerOceanGrid(pixCoord, Singleton<MapRenderer>.Instance.RenderOceanGrid(pixCoord));
				}
			}
		}

		// This runs after creation, so cells in both rectangles keep their existing tiles.
		checkAndRemoveOldOceanGrids();
	}

	private void checkAndRemoveOldOceanGrids()
	{
		// On the first view change there is no previous rectangle, so nothing is removed.
		if (_currOceanGridBounds == null || _prevOceanGridBounds == null) {
			return;
		}

		int xMin = (int)_prevOceanGridBounds[CameraViewPort.TOP_LEFT].x;
		int xMax = (int)_prevOceanGridBounds[CameraViewPort.BOTTOM_RIGHT].x;
		int yMin = (int)_prevOceanGridBounds[CameraViewPort.TOP_LEFT].y;
		int yMax = (int)_prevOceanGridBounds[CameraViewPort.BOTTOM_RIGHT].y;

		for (int ix = xMin; ix <= xMax; ix++) {
			for (int iy = yMin; iy <= yMax; iy++) {
				PixCoord pixCoord = new PixCoord(ix, iy); 
				if (!isWithinCurrentBounds(pixCoord)) {
					OceanGrid oceanGrid = getOceanGrid(pixCoord);
					oceanGrid.Destroy();
					unregisterOceanGrid(pixCoord);
				}
			}
		}
	}

	private bool isWithinCurrentBounds(PixCoord pixCoord)
	{
		int xMin = (int)_currOceanGridBounds[CameraViewPort.TOP_LEFT].x;
		int xMax = (int)_currOceanGridBounds[CameraViewPort.BOTTOM_RIGHT].x;
		int yMin = (int)_currOceanGridBounds[CameraViewPort.TOP_LEFT].y;
		int yMax = (int)_currOceanGridBounds[CameraViewPort.BOTTOM_RIGHT].y;

		// Inclusive on all sides, matching the loops that create tiles.
		return pixCoord.x >= xMin &&
			pixCoord.x <= xMax &&
				pixCoord.y >= yMin &&
				pixCoord.y <= yMax;
	}

	private OceanGrid getOceanGrid(PixCoord pixCoord)
	{
		OceanGrid oceanGrid = null;
		_allOceanGrids.TryGetValue(HexUtils.GetKey(pixCoord), out oceanGrid);
		return oceanGrid;
	}

	private void registerOceanGrid(PixCoord pixCoord, OceanGrid oceanGrid)
	{
		string key = HexUtils.GetKey(pixCoord);
		if (_allOceanGrids.ContainsKey(key)) {
			return;
		}
		_allOceanGrids.Add(key, oceanGrid);
	}

	private void unregisterOceanGrid(PixCoord pixCoord)
	{
		string key = HexUtils.GetKey(pixCoord);
		if (!_allOceanGrids.ContainsKey(key)) {
			return;
		}
		_allOceanGrids.Remove(key);
	}
}
