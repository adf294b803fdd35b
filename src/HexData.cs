/*
 * Decodes one map cell's server record. A status bit field expands into ownership, fighting,
 * protection and construction flags, and a terrain id is resolved through the Terrain cache.
 * landStatusKeys turns the flags into the keys used for status objects.
 */
using System.Collections.Generic;

public class HexData
{
  public const string LAND_STATUS_FIGHTING = "land_status_fighting";
  public const string LAND_STATUS_CONSTRUCTING = "land_status_constructing";

  /// <summary>
  /// The default constructor leaves terrain null and every flag false.
  /// </summary>
  public HexData()
  {
    cellId = 0;
    status = 0;
    monsterCount = 0;
    characterId = 0;
  }

  public HexData(int cellId, int terrainId, int status, int monsterCount, int characterId)
  {
    UpdateHexData(cellId, terrainId, status, monsterCount, characterId);
  }

  public void UpdateHexData(int cellId, int terrainId, int status, int monsterCount, int characterId)
  {
    this.cellId = cellId;
    this.status = status;

    // Bits 0 to 3 of status hold the four flags; e.g. status 10 (binary 1010) sets only isFighting
    // and isConstructing.
    isMine = ((status & (1 << 0)) == (1 << 0));
    isFighting = ((status & (1 << 1)) == (1 << 1));
    isProtected = ((status & (1 << 2)) == (1 << 2));
    isConstructing = ((status & (1 << 3)) == (1 << 3));

    this.monsterCount = monsterCount;
    this.characterId = characterId;

    terrain = Terrain.GetFromCache(terrainId);

    isWild = (terrain.kind == Terrain.TERRAIN_KIND_WILD);
  }

  public List<string> landStatusKeys
  {
    get
    {
      // Builds a new list on each call, fighting before constructing; isMine and isProtected add
      // no key.
      List<string> landStatusKeys = new List<string>();
      if (isFighting) landStatusKeys.Add(LAND_STATUS_FIGHTING);
      if (isConstructing) landStatusKeys.Add(LAND_STATUS_CONSTRUCTING);
      return landStatusKeys;
    }
  }

  // 地塊編號
  public int cellId { get; set; }

  // 地塊狀態
  public int status { get; set; }

  // 是否擁有
  public bool isMine { get; set; }

  // 是否戰鬥
  public bool isFighting { get; set; }

  // 是否有保護罩
  public bool isProtected { get; set; }

  // 是否施工
  public bool isConstructing { get; set; }

  // 怪物數量
  public int monsterCount { get; set; }

  // 擁有者ID
  public int characterId { get; set; }

  // 地塊資料
  public Terrain terrain { get; set; }

  // 是否為野生地塊
  public bool isWild { get; set; }
}
