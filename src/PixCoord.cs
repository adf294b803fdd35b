/*
 * Represents a position in pixel space, the counterpart of HexCoord, converting through HexUtils.
 * Its translation, rotation and arithmetic each return a new PixCoord.
 */
using UnityEngine;

public class PixCoord : Coord
{
  public PixCoord()
      : base()
  {
  }

  public PixCoord(float hx, float hy)
      : base(hx, hy)
  {
  }

  public PixCoord(Vector2 vec2)
      : base(vec2)
  {
  }

  public PixCoord(Vector3 vec3)
      : base(vec3)
  {
  }

  public PixCoord(HexCoord hexCoord)
  {
    _coord = HexUtils.Hex2Pixel(hexCoord);
  }

  public float x
  {
    get { return _coord.x; }
  }

  public float y
  {
    get { return _coord.y; }
  }

  public float magnitude
  {
    // Length from the origin, e.g. (3, 4) gives 5.
    get { return _coord.magnitude; }
  }

  public PixCoord round
  {
    get { return new PixCoord(HexUtils.Round(_coord)); }
  }

  public PixCoord Translate(PixCoord t)
  {
    return this + t;
  }

  public PixCoord Rotate(float angle)
  {
    // Rotates about the z axis by angle degrees after promoting the Vector2 to a Vector3 with z =
    // 0; e.g. (1, 0) rotated by 90 gives about (0, 1).
    return Quaternion.Euler(0, 0, angle) * _coord;
  }

  public HexCoord ToHex()
  {
    return (HexCoord)this;
  }

  public HexCoord ToHex(float distance)
  {
    // Passes an explicit spacing, unlike ToHex().
    return new HexCoord(HexUtils.Pixel2Hex(_coord, distance));
  }

  public static implicit operator PixCoord(Vector2 vec2)
  {
    return new PixCoord(vec2);
  }

  public static implicit operator PixCoord(Vector3 vec3)
  {
    return new PixCoord(vec3);
  }

  public static explicit operator PixCoord(HexCoord hexCoord)
  {
    return new PixCoord(hexCoord);
  }

  public static PixCoord operator +(PixCoord coord1, PixCoord coord2)
  {
    return (PixCoord)(coord1._coord + coord2._coord);
  }

  public static PixCoord operator -(PixCoord coord1, PixCoord coord2)
  {
    return (PixCoord)(coord1._coord - coord2._coord);
  }

  public static PixCoord operator *(PixCoord coord, float num)
  {
    return (PixCoord)(coord._coord * num);
  }

  public static PixCoord operator *(Quaternion quoternion, PixCoord coord)
  {
    // Goes through Vector3 and drops the z of the rotated result.
    return (PixCoord)(quoternion * (Vector3)coord);
  }

  public static PixCoord operator /(PixCoord coord, float num)
  {
    return (PixCoord)(coord._coord / num);
  }
}
