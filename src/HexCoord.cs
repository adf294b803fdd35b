/*
 * Represents a position in hex grid units that converts to and from pixel space through HexUtils.
 * Arithmetic operators and the implicit Vector conversions each return a new HexCoord. Translate
 * and Rotate work by a round trip through PixCoord, so their results depend on the hex-to-pixel
 * conversion.
 */
using UnityEngine;

public class HexCoord : Coord
{
  public HexCoord()
      : base()
  {
  }

  public HexCoord(float hx, float hy)
      : base(hx, hy)
  {
  }

  public HexCoord(Vector2 vec2)
      : base(vec2)
  {
  }

  public HexCoord(Vector3 vec3)
      : base(vec3)
  {
  }

  public HexCoord(PixCoord pixCoord)
  {
    _coord = HexUtils.Pixel2Hex(pixCoord);
  }

  public float hx
  {
    get { return _coord.x; }
  }

  public float hy
  {
    get { return _coord.y; }
  }

  public float x
  {
    get { return _coord.x; }
  }

  public float y
  {
    get { return _coord.y; }
  }

  /// <summary>
  /// Divides y by x, so x = 0 yields infinity, or NaN at the origin.
  /// </summary>
  public float slope
  {
    get { return _coord.y / _coord.x; }
  }

  public HexCoord round
  {
    get { return new HexCoord(HexUtils.Round(_coord)); }
  }

  public string key
  {
    get { return HexUtils.GetKey(_coord); }
  }

  /// <summary>
  /// Compares each component with Mathf.Approximately, so tiny float drift between two computed
  /// coordinates still counts as equal.
  /// </summary>
  public bool EqualTo(HexCoord coord)
  {
    return Mathf.Approximately(hx, coord.hx) && Mathf.Approximately(hy, coord.hy);
  }

  public bool NotEqualTo(HexCoord coord)
  {
    return !EqualTo(coord);
  }

  /// <summary>
  /// Converts to pixels, applies the pixel offset, then converts back to hex units.
  /// </summary>
  public HexCoord Translate(PixCoord t)
  {
    return (HexCoord)((PixCoord)this).Translate(t);
  }

  public HexCoord Rotate(float angle)
  {
    return (HexCoord)((PixCoord)this).Rotate(angle);
  }

  public static Vector2 DistanceVector(HexCoord diff, float distance)
  {
    // Scales the x difference by distance·√3/2 and y by distance; e.g. distance 2 and diff (1, 1)
    // give about (1.732, 2).
    float x = distance * 0.5f * Mathf.Sqrt(3);
    float y = distance;
    return new Vector2(x * diff.x, y * diff.y);
  }

  public static Vector2 DistanceVector(HexCoord from, HexCoord to, float distance)
  {
    return DistanceVector(to - from, distance);
  }

  public PixCoord ToPix()
  {
    return (PixCoord)this;
  }

  /// <summary>
  /// Unlike ToPix(), this passes an explicit spacing to HexUtils.Hex2Pixel.
  /// </summary>
  public PixCoord ToPix(float distance)
  {
    return new PixCoord(HexUtils.Hex2Pixel(_coord, distance));
  }

  public static implicit operator HexCoord(Vector2 vec2)
  {
    return new HexCoord(vec2);
  }

  public static implicit operator HexCoord(Vector3 vec3)
  {
    return new HexCoord(vec3);
  }

  public static explicit operator HexCoord(PixCoord pixCoord)
  {
    return new HexCoord(pixCoord);
  }

  public static HexCoord operator +(HexCoord coord1, HexCoord coord2)
  {
    return (HexCoord)(coord1._coord + coord2._coord);
  }

  public static HexCoord operator -(HexCoord coord1, HexCoord coord2)
  {
    return (HexCoord)(coord1._coord - coord2._coord);
  }

  public static HexCoord operator *(HexCoord coord, float num)
  {
    return (HexCoord)(coord._coord * num);
  }

  public static HexCoord operator /(HexCoord coord, float num)
  {
    return (HexCoord)(coord._coord / num);
  }
}
