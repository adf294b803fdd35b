/*
 * Converts between axial hex cell coordinates and map-plane positions using two fixed matrices,
 * and adds rounding, angle and string-key helpers. The one-argument conversions read the cell
 * spacing from MapUtils.mapSetting, so they throw until that setting has been loaded.
 */
using UnityEngine;

public static class HexUtils
{
    static readonly Matrix4x4 _hex2PixelMatrix;
    static readonly Matrix4x4 _pixel2HexMatrix;

    /// <summary>
    /// Unset rows stay zero, so both products have z = 0. Hex to pixel is x = (√3/2)q, y = q/2 + r,
    /// and pixel to hex is its inverse, q = 2x/√3, r = y - x/√3; hex (2,1) at distance 1 gives
    /// (1.732, 2) and back.
    /// </summary>
    static HexUtils()
    {
        _hex2PixelMatrix = new Matrix4x4();
        _hex2PixelMatrix.SetRow(0, new Vector4(Mathf.Sqrt(3f) * 0.5f, 0f, 0f, 0f));
        _hex2PixelMatrix.SetRow(1, new Vector4(0.5f, 1f, 0f, 0f));

        _pixel2HexMatrix = new Matrix4x4();
        _pixel2HexMatrix.SetRow(0, new Vector4(2f / Mathf.Sqrt(3f), 0f, 0f, 0f));
        _pixel2HexMatrix.SetRow(1, new Vector4(-1f / Mathf.Sqrt(3f), 1f, 0f, 0f));
    }
    
    public static float Angle(Vector3 from, Vector3 to)
    {
        // Each direction is mapped into [0, 360) counterclockwise from +x, and the difference is
        // returned unwrapped, so (1,0) to (0,-1) gives 270, not -90.
        float fromAngleCal = 0;
        if (from.y < 0)
        {
            fromAngleCal = 360f - (Mathf.Atan2(from.y, from.x) * Mathf.Rad2Deg * -1);
        }
        else
        {
            fromAngleCal = Mathf.Atan2(from.y, from.x) * Mathf.Rad2Deg;
        }

        float toAngleCal = 0;
        if (to.y < 0)
        {
            toAngleCal = 360f - (Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg * -1);
        }
        else
        {
            toAngleCal = Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg;
        }

        return toAngleCal - fromAngleCal;
    }

    public static Vector3 Hex2Pixel(Vector3 hexCoord, float distance)
    {
        return _hex2PixelMatrix.MultiplyPoint3x4(hexCoord) * distance;
    }

    public static Vector3 Pixel2Hex(Vector3 pixCoord, float distance)
    {
        return _pixel2HexMatrix.MultiplyPoint3x4(pixCoord) / distance;
    }

    public static Vector3 Hex2Pixel(Vector3 hexCoord)
    {
        return Hex2Pixel(hexCoord, MapUtils.mapSetting.cellDistance);
    }

    public static Vector3 Pixel2Hex(Vector3 pixCoord)
    {
        return Pixel2Hex(pixCoord, MapUtils.mapSetting.cellDistance);
    }

    public static Vector3 Round(Vector3 vec)
    {
        vec.x = Mathf.Round(vec.x);
        vec.y = Mathf.Round(vec.y);
        vec.z = Mathf.Round(vec.z);

        return vec;
    }

    public static string GetKey(Vector3 coord)
    {
        // The int cast truncates toward zero and z is ignored, so (2.7, -1.3) becomes 2_-1; Round
        // first to key the nearest cell.
        return ((int)(coord.x)).ToString() + "_" + ((int)(coord.y)).ToString();
    }
}
