/*
 * Holds the shared map setting and projects screen or viewport points onto the map plane z = 0,
 * optionally converting them to hex cells. RefreshMapSetting fetches the setting from the server
 * and hands the JSON to UpdateMapSetting. That method fills mapSetting and derives the local
 * spacing, the center cell and the map bounds, which HexUtils reads.
 */
using UnityEngine;
using Valderix;
using RSG;

public static class MapUtils
{
	/// <summary>
	/// Local spacings, written over whatever the JSON supplies on every update.
	/// </summary>
	private const float MAP_CELL_DISTANCE = 1.725f;
    private const float MAP_OCEAN_GRID_DISTANCE = 4.0f;

    /// <summary>
    /// Normal +z through the origin gives the plane z = 0 that the rays are intersected with.
    /// </summary>
    private static readonly Plane _mapPlane = new Plane (Vector3.forward, new Vector3(0,0,0));
    /// <summary>
    /// Null until UpdateMapSetting first runs, so any read before then throws.
    /// </summary>
    public static MapSetting mapSetting = null;

    public static IPromise RefreshMapSetting()
    {
        return Singleton<RequestManager>.Instance.DoQuery(APIMap.MapSetting()).Then(response =>
        {
            return UpdateMapSetting(response.Data.ToString());
        });
    }

    public static IPromise UpdateMapSetting(string jsonString)
    {
        mapSetting = ORMModel<MapSetting>.UpdateAttributesFromJsonString(jsonString, mapSetting);

        mapSetting.cellDistance = MAP_CELL_DISTANCE;
        mapSetting.oceanGridDistance = MAP_OCEAN_GRID_DISTANCE;
        mapSetting.centerCell = new HexCoord(mapSetting.center_cell_x, mapSetting.center_cell_y);
        // Each corner is converted from pixels to hex using the server's distance and back to
        // pixels using cellDistance, so the edges are re-expressed at local cell spacing. The
        // edges are overwritten in place, so this reads whatever edge values mapSetting holds
        // after the JSON merge.
        mapSetting.topLeftCell = (new PixCoord(mapSetting.left, mapSetting.top)).ToHex(mapSetting.distance);
        mapSetting.bottomRightCell = (new PixCoord(mapSetting.right, mapSetting.bottom)).ToHex(mapSetting.distance);

        PixCoord topLeftTemp = mapSetting.topLeftCell.ToPix(mapSetting.cellDistance);
        PixCoord bottomRightTemp = mapSetting.bottomRightCell.ToPix(mapSetting.cellDistance);

        mapSetting.top = topLeftTemp.y;
        mapSetting.bottom = bottomRightTemp.y;
        mapSetting.left = topLeftTemp.x;
        mapSetting.right = bottomRightTemp.x;

        // Height is positive only when bottom exceeds top in these units.
        mapSetting.width = mapSetting.right - mapSetting.left;
        mapSetting.height = mapSetting.bottom - mapSetting.top;

        return Promise.Resolved();
    }

    public static Vector2 ScreenToMapCoord(Camera camera, Vector2 screenPosition)
    {
        // A null camera, or a ray that is parallel to the plane or points away from it, yields
        // Vector2.zero, which cannot be told apart from a real hit at the origin.
        if (camera == null)
            return Vector2.zero;

        float enter;
        Ray position = camera.ScreenPointToRay(screenPosition);
        // The Vector3 hit point converts implicitly to Vector2, dropping z, which is 0 on this
        // plane.
        if (_mapPlane.Raycast(position, out enter))
            return position.GetPoint(enter);

        return Vector2.zero;

    }

    public static PixCoord ScreenToMapPixCoord(Camera camera, Vector2 screenPosition)
    {
        return new PixCoord(ScreenToMapCoord(camera, screenPosition));
    }

    public static HexCoord ScreenToMapHexCoord(Camera camera, Vector2 screenPosition)
    {
        var pix = ScreenToMapPixCoord(camera, screenPosition);
        return pix.ToHex();
    }

    public static HexCoord ScreenToMapHexCoordRound(Camera camera, Vector2 screenPosition)
    {
        return ScreenToMapHexCoord(camera, screenPosition).round;
    }

    public static Vector2 ViewportToMapCoord(Camera camera, Vector2 viewportPosition)
    {
        if (camera == null)
            return Vector2.zero;

        float enter;
        // Same as the screen version, but the point is in viewport units, from (0,0) at
        // bottom-left to (1,1) at top-right.
        Ray position = camera.ViewportPointToRay(viewportPosition);
        if (_mapPlane.Raycast(position, out enter))
            return position.GetPoint(enter);

        return Vector2.zero;
    }

    public static PixCoord ViewportToMapPixCoord(Camera camera, Vector2 viewportPosition)
    {
        return new PixCoord(ViewportToMapCoord(camera, viewportPosition));
    }

    public static HexCoord ViewportToMapHexCoord(Camera camera, Vector2 viewportPosition)
    {
        var pix = ViewportToMapPixCoord(camera, viewportPosition);
        return pix.ToHex();
    }

    public static HexCoord ViewportToMapHexCoordRound(Camera camera, Vector2 viewportPosition)
    {
        return ViewportToMapHexCoord(camera, viewportPosition).round;
    }
}
