/*
 * Tracks a camera's four view corners in map-pixel coordinates. UpdateBoundaries refreshes the
 * corners, and width, height and center are derived from them on each read.
 */
using UnityEngine;

public class CameraViewPort
{
    public const int BOUNDARY_NUM = 4;
    public const int BOTTOM_LEFT  = 0;
    public const int TOP_LEFT     = 1;
    public const int BOTTOM_RIGHT = 2;
    public const int TOP_RIGHT    = 3;

    /// <summary>
    /// Indexed by the corner constants. GetBoundaries returns this same array, so callers see any
    /// later updates.
    /// </summary>
    private PixCoord[] _boundaries;

    public CameraViewPort()
    {
        _boundaries = new PixCoord[BOUNDARY_NUM];
    }

    public float Width
    {
        get
        {
            return (_boundaries[CameraViewPort.BOTTOM_RIGHT] - _boundaries[CameraViewPort.BOTTOM_LEFT]).magnitude;
        }
    }

    public float Height
    {
        get
        {
            return (_boundaries[CameraViewPort.TOP_LEFT] - _boundaries[CameraViewPort.BOTTOM_LEFT]).magnitude;
        }
    }

    public PixCoord Center
    {
        get
        {
            // The center is the midpoint of the bottom-left to top-right diagonal.
            return (_boundaries[CameraViewPort.BOTTOM_LEFT] + _boundaries[CameraViewPort.TOP_RIGHT]) / 2f;
        }
    }

    public PixCoord[] GetBoundaries()
    {
        return _boundaries;
    }

    public void UpdateBoundaries(Camera camera)
    {
        // A null camera leaves the previous corners unchanged.
        if (camera == null) {
            return;
        }

        // Unity viewport coordinates run from 0 to 1 starting at the bottom-left. Index 2*x+y maps
        // (0,0) to 0, (0,1) to 1, (1,0) to 2 and (1,1) to 3, which matches the corner constants.
        for (int x = 0; x <= 1; x++) {
            for (int y = 0; y <= 1; y++) {
                _boundaries[2 * x + y] = MapUtils.ViewportToMapPixCoord(camera, new Vector2(x, y));
            }
        }
    }
}
