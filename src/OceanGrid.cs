/*
 * Places one ocean tile. Initialize stores the tile's grid position and height, and derives its
 * world position by scaling the grid position by the map setting's ocean grid spacing.
 */
using UnityEngine;

public class OceanGrid : MonoBehaviour
{
  private PixCoord _gridCoord;

  private PixCoord _worldCoord;

  private float _gridHeight;

  public PixCoord GridCoord
  {
    get { return _gridCoord; }
  }

  public PixCoord WorldCoord
  {
    get { return _worldCoord; }
  }

  public string Key
  {
    get { return HexUtils.GetKey(_gridCoord); }
  }

  public float GridHeight
  {
    get { return _gridHeight; }
  }

  public void Initialize(PixCoord gridCoord, float gridHeight)
  {
    _gridCoord = gridCoord;
    // E.g. grid (2, 3) with spacing 10 gives world (20, 30).
    _worldCoord = _gridCoord * MapUtils.mapSetting.oceanGridDistance;
    _gridHeight = gridHeight;
  }

  public void Destroy()
  {
    if (gameObject != null)
      Destroy(gameObject);
  }
}
