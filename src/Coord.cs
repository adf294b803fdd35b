/*
 * Wraps a 2D point in a Vector2 that the hex and pixel coordinate subclasses share and convert
 * between. Vector3 input keeps only x and y, and Vector3 output carries z = 0.
 */
using UnityEngine;

public abstract class Coord
{
  protected Vector2 _coord;

  public Coord()
  {
    _coord = new Vector2(0, 0);
  }

  public Coord(float x, float y)
  {
    _coord = new Vector2(x, y);
  }

  public Coord(Vector2 vec2)
  {
    _coord = vec2;
  }

  public Coord(Vector3 vec3)
  {
    // Assigning a Vector3 to the Vector2 field discards its z.
    _coord = vec3;
  }

  public float Angle(Coord toCoord)
  {
    return HexUtils.Angle(_coord, toCoord._coord);
  }

  public Vector3 ToVector3()
  {
    return _coord;
  }

  public Vector2 ToVector2()
  {
    return _coord;
  }

  public override string ToString()
  {
    return _coord.ToString();
  }

  public static explicit operator Vector2(Coord coord)
  {
    return coord._coord;
  }

  public static implicit operator Vector3(Coord coord)
  {
    return coord._coord;
  }
}
