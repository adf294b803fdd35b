/*
 * Drives one map hex as a Unity component. It holds the hex's coordinates, server data and detail
 * info, and keeps its terrain model, land status objects, selection and highlight height in step
 * with that data. UpdateHexagon compares new and old data to decide what to re-render through
 * MapRenderer. DestroyHexagon returns pooled objects to MapRenderer and HexagonFactory, and
 * selection and highlight follow HexagonSelectManager. Equality and hashing use the hex coordinate
 * rather than object identity.
 */
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hexagon : MonoBehaviour
{
  /// <summary>
  /// isSelf and isWild compare gcId against these strings; resetHexagon sets gcId back to
  /// SELF_GCID.
  /// </summary>
  public const string SELF_GCID = "-1";
  public const string WILD_GCID = "0";

  /// <summary>
  /// AdjustHeight puts highlighted hexes at the maximum and all others at the minimum, written to
  /// the transform's z.
  /// </summary>
  public const float MAX_BASE_HEIGHT = 0.4f;
  public const float MIN_BASE_HEIGHT = 0f;

  /// <summary>
  /// 六角稠密座標
  /// </summary>
  private HexCoord _hexCoord;

  /// <summary>
  /// x, y 的像素距離
  /// </summary>
  private PixCoord _pixCoord;

  private float _baseHeight;

  private string _gcId;

  private HexData _hexData;

  private HexInfo _hexInfo;

  private bool _isSelected;

  private bool _isHighlighted;

  private GameObject _terrainObject;

  /// <summary>
  /// 紀錄地塊模型的高、寬與長
  /// </summary>
  private Bounds _terrainBounds = new Bounds();

  /// <summary>
  /// Both maps share the keys from HexData.landStatusKeys and must be cleared together, as
  /// removeLandStatusKey and resetHexagon do.
  /// </summary>
  private Dictionary<string, GameObject> _allLandStatusObjects = new Dictionary<string, GameObject>();
  private Dictionary<string, Bounds> _allLandStatusBounds = new Dictionary<string, Bounds>();

  public HexCoord hexCoord
  {
    get { return _hexCoord; }
    set
    {
      // Setting the hex coordinate also recomputes the pixel coordinate, so the two never
      // disagree.
      _hexCoord = value;
      _pixCoord = value.ToPix();
    }
  }

  public float baseHeight
  {
    get { return _baseHeight; }
    set { _baseHeight = value; }
  }

  public string gcId
  {
    get { return _gcId; }
    set { _gcId = value; }
  }

  public HexData hexData
  {
    get { return _hexData; }
    set { _hexData = value; }
  }

  public HexInfo hexInfo
  {
    get { return _hexInfo; }
    set { _hexInfo = value; }
  }

  public Terrain terrain
  {
    // Reads through _hexData, so it throws while _hexData is null, as it is after resetHexagon.
    get { return _hexData.terrain; }
  }

  public bool isSelf
  {
    get { return _gcId == Hexagon.SELF_GCID; }
  }

  public bool isWild
  {
    // Unlike HexData.isWild, which checks the terrain kind, this tests the owner id.
    get { return _gcId == WILD_GCID; }
  }

  public bool isSelected
  {
    get { return _isSelected; }
  }

  public bool isHighlighted
  {
    get { return _isHighlighted; }
  }

  // 地塊模型物件
  public GameObject terrainObject
  {
    get { return _terrainObject; }
    set { _terrainObject = value; }
  }

  public Bounds terrainBounds
  {
    get { return _terrainBounds; }
    set { _terrainBounds = value; }
  }

  public float terrainHeight
  {
    // Extents are half the bounds size, so this is half the model's height.
    get { return _terrainBounds.extents.y; }
  }

  public GameObject GetLandStatusObject(string landStatusKey)
  {
    GameObject landStatusObject = null;

    _allLandStatusObjects.TryGetValue(landStatusKey, out landStatusObject);

    return landStatusObject;
  }

  public void SetOrAddLandStatusObject(string landStatusKey, GameObject landStatusObject)
  {
    if (_allLandStatusObjects.ContainsKey(landStatusKey))
    {
      _allLandStatusObjects[landStatusKey] = landStatusObject;
    }
    else
    {
      _allLandStatusObjects.Add(landStatusKey, landStatusObject);
    }
  }

  public void SetOrAddLandStatusBounds(string landStatusKey, Bounds landStatusBounds)
  {
    if (_allLandStatusBounds.ContainsKey(landStatusKey))
    {
      _allLandStatusBounds[landStatusKey] = landStatusBounds;
    }
    else
    {
      _allLandStatusBounds.Add(landStatusKey, landStatusBounds);
    }
  }

  /// <summary>
  /// The fighting object's half-height wins whenever its bounds are stored, even if another object
  /// is taller. Otherwise the tallest stored bounds count, and 0 is returned when none are stored.
  /// E.g. fighting 0.2 and constructing 0.5 give 0.2.
  /// </summary>
  public float landStatusHeight
  {
    get
    {
      float height = 0;

      if (_allLandStatusBounds.ContainsKey(HexData.LAND_STATUS_FIGHTING))
      {
        Bounds landStatusBounds = _allLandStatusBounds[HexData.LAND_STATUS_FIGHTING];

        return landStatusBounds.extents.y;
      }

      foreach (Bounds landStatusBounds in _allLandStatusBounds.Values)
      {
        if (landStatusBounds.extents.y > height)
        {
          height = landStatusBounds.extents.y;
        }
      }

      return height;
    }
  }

  public string key
  {
    get { return _hexCoord.key; }
  }

  public void UpdateHexagon(string gcId, HexData hexData)
  {
    string oldGcId = _gcId;
    HexData oldHexData = _hexData;

    // The new gcId and data are stored before RefreshStatus because highlight depends on gcId, and
    // AdjustHeight then relies on that fresh highlight state. The old values are passed on so the
    // renderers can recycle what they replace.
    _gcId = gcId;
    _hexData = hexData;

    RefreshStatus();

    if (isTerrainNeedUpdate(oldGcId, gcId, oldHexData, hexData))
    {
      RenderTerrain(oldHexData);
      AdjustHeight();
    }

    if (isLandStatusNeedUpdate(oldGcId, gcId, oldHexData, hexData))
    {
      RenderLandStatus(oldHexData);
    }

    if (_isSelected)
    {
      HexagonSelectManager.Instance.Refresh();
    }
  }

  /// <summary>
  /// 回收地塊物件，並且刪除
  /// </summary>
  public void DestroyHexagon()
  {
    // Objects are handed back to MapRenderer before resetHexagon clears the references to them,
    // and the hex goes back to HexagonFactory only once it is fully reset.
    MapRenderer.Instance.RecycleTerrain(terrain, terrainObject);

    foreach (var item in _allLandStatusObjects)
    {
      MapRenderer.Instance.RecycleLandStatus(item.Key, item.Value);
    }

    if (_isSelected)
    {
      HexagonSelectManager.Instance.ResetSelectedHexagon();
    }

    resetHexagon();
    HexagonFactory.Instance.RecycleHexagon(this);
  }

  public void RefreshStatus()
  {
    Hexagon selectedHexagon = HexagonSelectManager.Instance.selectedHexagon;

    _isSelected = (selectedHexagon == this);

    // With a selection, this highlights non-wild hexes that share the selected hex's gcId; with
    // none, it highlights only hexes whose gcId is SELF_GCID. E.g. selecting a hex with gcId "7"
    // highlights every non-wild hex with gcId "7".
    _isHighlighted = (selectedHexagon != null)
        ? (!isWild && selectedHexagon.gcId == _gcId)
        : isSelf;
  }

  public void RenderTerrain(HexData oldHexData = null)
  {
    if (oldHexData != null)
    {
      // The previous terrain's model is recycled under its own terrain type before the new one
      // renders, and the stored bounds are emptied.
      MapRenderer.Instance.RecycleTerrain(oldHexData.terrain, terrainObject);
      _terrainObject = null;
    }

    _terrainBounds = new Bounds();

    MapRenderer.Instance.RenderTerrain(this);
  }

  public void RenderLandStatus(HexData oldHexData = null)
  {
    List<string> landStatusKeys = _hexData.landStatusKeys;
    List<string> newLandStatusKeys = new List<string>(landStatusKeys);

    // 如果舊的地塊資料在伺服器端有設定，移除已經存在的物件
    if (oldHexData != null)
    {
      // Keys present in both the old and new data are dropped from the old list, so only statuses
      // that ended are recycled. E.g. old [fighting, constructing] and new [fighting] recycles
      // only constructing.
      List<string> oldLandStatusKeys = oldHexData.landStatusKeys;

      // 移除新舊相同的建築物
      foreach (string newLandStatusKey in landStatusKeys)
      {
        if (oldLandStatusKeys.Contains(newLandStatusKey))
        {
          oldLandStatusKeys.Remove(newLandStatusKey);
          newLandStatusKeys.Remove(newLandStatusKey);
        }
      }

      // 移除舊的建築物
      foreach (string oldLandStatusKey in oldLandStatusKeys)
      {
        // 回收並移除
        MapRenderer.Instance.RecycleLandStatus(oldLandStatusKey, GetLandStatusObject(oldLandStatusKey));
        removeLandStatusKey(oldLandStatusKey);
      }
    }

    // MapRenderer receives every current key, not just the ones that were added.
    MapRenderer.Instance.RenderLandStatus(this, landStatusKeys.ToArray());
    updateLandStatusVisibility();
  }

  public void AdjustHeight()
  {
    if (_isHighlighted)
    {
      _baseHeight = MAX_BASE_HEIGHT;
      SetHeight(MAX_BASE_HEIGHT);
    }
    else
    {
      _baseHeight = MIN_BASE_HEIGHT;
      SetHeight(MIN_BASE_HEIGHT);
    }
  }

  public IPromise SelectHexagon()
  {
    // Marks the hex selected at once, creates HexInfo on first use, and returns the detail
    // refresh.
    _isSelected = true;

    if (_hexInfo == null)
    {
      _hexInfo = new HexInfo();
    }

    return _hexInfo.Refresh(hexCoord);
  }

  public void DeselectHexagon()
  {
    _isSelected = false;
  }

  public IPromise HighlightHexagon()
  {
    // An already highlighted hex resolves without moving; otherwise the flag flips before
    // HexagonEffectManager moves the hex up.
    if (_isHighlighted == true)
    {
      return Promise.Resolved();
    }

    _isHighlighted = true;

    return HexagonEffectManager.Instance.MoveHexagon(this, HexagonEffectManager.MOVE_UP);
  }

  public IPromise UnhighlightHexagon()
  {
    if (_isHighlighted == false)
    {
      return Promise.Resolved();
    }

    _isHighlighted = false;

    return HexagonEffectManager.Instance.MoveHexagon(this, HexagonEffectManager.MOVE_DOWN);
  }

  public void SetHeight(float height)
  {
    Vector3 position = transform.position;

    position.z = height;

    transform.position = position;
  }

  /// <summary>
  /// 重設地塊的屬性
  /// </summary>
  private void resetHexagon()
  {
    // Returns the pooled component to a blank state; gcId goes back to SELF_GCID rather than null.
    _hexCoord = null;
    _pixCoord = null;
    _baseHeight = 0;
    _gcId = Hexagon.SELF_GCID;
    _hexData = null;
    _hexInfo = null;
    _isSelected = false;
    _isHighlighted = false;
    _terrainObject = null;
    _terrainBounds = new Bounds();
    _allLandStatusBounds.Clear();
    _allLandStatusObjects.Clear();
  }

  private bool isTerrainNeedUpdate(string oldGcId, string newGcId, HexData oldHexData, HexData newHexData)
  {
    // Skips rendering when the new data or its terrain is missing, and forces it when there is no
    // old terrain. Otherwise it re-renders when the owner or terrain id changes.
    if (newHexData == null)
    {
      return false;
    }

    if (newHexData.terrain == null)
    {
      return false;
    }

    if (oldHexData == null)
    {
      return true;
    }

    if (oldHexData.terrain == null)
    {
      return true;
    }

    return (oldGcId != newGcId || oldHexData.terrain.id != newHexData.terrain.id);
  }

  private bool isLandStatusNeedUpdate(string oldGcId, string newGcId, HexData oldHexData, HexData newHexData)
  {
    if (newHexData == null)
    {
      return false;
    }

    if (oldHexData == null)
    {
      return true;
    }

    bool isFightingChanged = (oldHexData.isFighting != newHexData.isFighting);
    // A protection change also triggers a re-render, though protection has no status key of its
    // own.
    bool isProtectionChanged = (oldHexData.isProtected != newHexData.isProtected);
    bool isConstructingChanged = (oldHexData.isConstructing != newHexData.isConstructing);

    return (oldGcId != newGcId || isFightingChanged || isProtectionChanged || isConstructingChanged);
  }

  private void removeLandStatusKey(string landStatusKey)
  {
    if (_allLandStatusObjects.ContainsKey(landStatusKey))
    {
      _allLandStatusObjects.Remove(landStatusKey);
    }

    if (_allLandStatusBounds.ContainsKey(landStatusKey))
    {
      _allLandStatusBounds.Remove(landStatusKey);
    }
  }

  private void updateLandStatusVisibility()
  {
    GameObject fightingStatusObject = GetLandStatusObject(HexData.LAND_STATUS_FIGHTING);
    GameObject constructingStatusObject = GetLandStatusObject(HexData.LAND_STATUS_CONSTRUCTING);

    // When both objects exist, fighting is shown and constructing hidden; a lone object is only
    // activated.
    if (fightingStatusObject != null && constructingStatusObject != null)
    {
      fightingStatusObject.SetActive(true);
      constructingStatusObject.SetActive(false);
    }
    else if (fightingStatusObject != null)
    {
      fightingStatusObject.SetActive(true);
    }
    else if (constructingStatusObject != null)
    {
      constructingStatusObject.SetActive(true);
    }
  }

  public override int GetHashCode()
  {
    // Truncates each coordinate to int and XORs them, e.g. (3, 5) gives 3 ^ 5 = 6.
    return (int)_hexCoord.hx ^ (int)_hexCoord.hy;
  }

  public override bool Equals(object obj)
  {
    if (!(obj is Hexagon))
      return false;

    return Equals((Hexagon)obj);
  }

  public bool Equals(Hexagon other)
  {
    return (this == other);
  }

  /// <summary>
  /// 用來取得地塊上正在戰鬥的部隊物件，本體應該要掛上 Hexagon object
  /// </summary>
  public Fighting fighting
  {
    get
    {
      // Returns null unless the data marks the hex as fighting; otherwise it searches this object
      // and its children.
      if (hexData.isFighting == false)
        return null;

      // 向下搜尋 Fighting object
      Fighting fighting = GetComponentInChildren<Fighting>();

      return fighting;
    }
  }

  public static bool operator ==(Hexagon ha, Hexagon hb)
  {
    // Two different Hexagon objects are equal when their coordinates are approximately equal; null
    // compares equal only to null.
    if (object.ReferenceEquals(ha, hb))
      return true;

    if (((object)ha == null) || ((object)hb == null))
      return false;

    return ha.hexCoord.EqualTo(hb.hexCoord);
  }

  public static bool operator !=(Hexagon ha, Hexagon hb)
  {
    return !(ha == hb);
  }
}
