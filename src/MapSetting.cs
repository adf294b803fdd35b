using UnityEngine;

/// <summary>
/// Map bounds and spacing, stored as one SQLite row by its id.
/// </summary>
public class MapSetting : ORMModel<MapSetting>
{
  [SQLite4Unity3d.PrimaryKey]
  public int id { get; set; }

  public float top { get; set; }

  public float bottom { get; set; }

  public float left { get; set; }

  public float right { get; set; }

  public int distance { get; set; }

  public int center_cell_x { get; set; }

  public int center_cell_y { get; set; }

  /// <summary>
  /// Spacing in world units between hex cell centres.
  /// </summary>
  public float cellDistance { get; set; }

  /// <summary>
  /// Multiplier that OceanGrid.Initialize applies to grid coordinates to get world positions.
  /// </summary>
  public float oceanGridDistance { get; set; }

  public float width { get; set; }

  public float height { get; set; }

  /// <summary>
  /// The HexCoord object that serves as the center coordinate of the current map.
  /// </summary>
  public HexCoord centerCell { get; set; }

  /// <summary>
  /// The HexCoord object that serves as the top-left coordinate of the current map.
  /// </summary>
  public HexCoord topLeftCell { get; set; }

  /// <summary>
  /// The HexCoord object that serves as the bottom-right coordinate of the current map.
  /// </summary>
  public HexCoord bottomRightCell { get; set; }
}
