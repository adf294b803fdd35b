/*
 * Describes one snapshot of the camera's view as a parallelogram in hex coordinates and tracks the
 * loaded hexagons registered while it was current. Three methods walk the same columns. For each
 * whole x between the left and right corners, a y band runs from the left corner's y to the
 * top-left corner's y. Both ends are shifted along the slope of the left-to-right edge. The cached
 * boundaries decide what to request and what counts as inside. GetHexagonsInBlock instead reads
 * the plain boundaries from HexagonManager.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class HexagonBlock {
    /// <summary>
    /// Shared by all blocks and only ever incremented, so a higher index always means a later
    /// block; HexagonManager relies on this to evict the oldest blocks first.
    /// </summary>
    private static int _currentBlockIndex;

    private int _blockIndex;
    /// <summary>
    /// Keyed by each hexagon's key; registering a key twice is ignored.
    /// </summary>
    private Dictionary<string, Hexagon> _blockHexagons = new Dictionary<string, Hexagon>();

    private HexCoord[] _blockCachedHexBoundaries;
    private HexCoord[] _blockHexBoundaries;

    public HexagonBlock(HexCoord[] blockCachedHexBoundaries, HexCoord[] blockHexBoundaries) {
        _blockIndex = getNewBlockIndex();

        _blockCachedHexBoundaries = blockCachedHexBoundaries;
        _blockHexBoundaries = blockHexBoundaries;
    }

    public int blockIndex {
        get {
            return _blockIndex;
        }
    }

    /// <summary>
    /// A new array on each call, so callers may register or unregister hexagons on this block while
    /// iterating it.
    /// </summary>
    public Hexagon[] hexagons {
        get {
            return _blockHexagons.Values.ToArray();
        }
    }

    public bool isEmpty {
        get {
            return _blockHexagons.Count == 0;
        }
    }

    /// <summary>
    /// True when the block holds the map setting's center cell; HexagonManager never evicts such a
    /// block.
    /// </summary>
    public bool isSelf {
        get {
            return _blockHexagons.ContainsKey(MapUtils.mapSetting.centerCell.key);
        }
    }

    /// <summary>
    /// Returns, per column x, the y range [y1, y2] still to fetch. A column with no loaded hexagons
    /// asks for its whole band. Otherwise the first loop climbs from start past loaded cells and
    /// the second descends from end past loaded cells, and only the span between the two first gaps
    /// is requested. For example, band 2..8 with 2, 3, 7, 8 loaded yields [4, 6]. A fully loaded
    /// column ends with mostTopPos 9 and bottomMostPos 1 and is left out.
    /// </summary>
    public Dictionary<int, int[]> GetHexagonsToRetrieveInBlock() {
        HexCoord cornerTopLeft = _blockCachedHexBoundaries[0];
        HexCoord cornerLeft = _blockCachedHexBoundaries[1];
        HexCoord cornerRight = _blockCachedHexBoundaries[3];

        float slope = (cornerRight - cornerLeft).slope;

        Dictionary<int, int[]> colArray = new Dictionary<int, int[]>();

        int left = Mathf.RoundToInt(cornerLeft.hx);
        int right = Mathf.RoundToInt(cornerRight.hx);

        for (float i = left; i <= right; i++) {
            float shift = (i - cornerLeft.hx) * slope;

            int start = Mathf.RoundToInt(cornerLeft.hy + shift);
            int end = Mathf.RoundToInt(cornerTopLeft.hy + shift);

            Dictionary<int, Hexagon> hexagonAtI = Singleton<HexagonManager>.Instance.GetHexagonsByX((int) i);
            int[] segmentY = new int[2];

            if (hexagonAtI != null) {
                int mostTopPos = start;
                for (; mostTopPos <= end; ++mostTopPos) {
                    if (!hexagonAtI.ContainsKey(mostTopPos)) {
                        break;
                    }
                }
                
                int bottomMostPos = end;
                for (; bottomMostPos >= start; --bottomMostPos) {
                    if (!hexagonAtI.ContainsKey(bottomMostPos)) {
                        break;
                    }
                }

                if (mostTopPos <= bottomMostPos) {
                    segmentY[0] = mostTopPos;
                    segmentY[1] = bottomMostPos;

                    colArray.Add((int) i, segmentY);
                }
            } else {
                segmentY[0] = start;
                segmentY[1] = end;

                colArray.Add((int) i, segmentY);
            }
        }

        return colArray;
    }

    /// <summary>
    /// Collects whatever HexagonManager holds inside the plain boundaries, skipping empty cells;
    /// the block's own registered hexagons are not consulted.
    /// </summary>
    public List<Hexagon> GetHexagonsInBlock() {
        HexCoord cornerTopLeft = _blockHexBoundaries[0];
        HexCoord cornerLeft = _blockHexBoundaries[1];
        HexCoord cornerRight = _blockHexBoundaries[3];

        List<Hexagon> result = new List<Hexagon>();

        float slope = (cornerRight - cornerLeft).slope;

        int left = Mathf.RoundToInt(cornerLeft.hx);
        int right = Mathf.RoundToInt(cornerRight.hx);

        for (float i = left; i <= right; i++) {
            float shift = (i - cornerLeft.hx) * slope;

            int start = Mathf.RoundToInt(cornerLeft.hy + shift);
            int end = Mathf.RoundToInt(cornerTopLeft.hy + shift);

            for (int j = start; j <= end; j++) {
                Hexagon hexagon = Singleton<HexagonManager>.Instance.GetHexagon(new HexCoord(i, j));
                
                if (hexagon != null) {
                    result.Add(hexagon);
                }
            }
        }

        return result;
    }

    public List<Fighting> GetCurrentFighting() {
        List<Hexagon> hexagonsInBlock = GetHexagonsInBlock();
        List<Hexagon> hexagonFighting = hexagonsInBlock.Where(h => h.hexData.isFighting == true).ToList();

        // Keeps only the fighting entries whose sound has not been played yet.
        List<Fighting> currentFighting = hexagonFighting.Select(l => l.fighting).Where(f => !f.isSoundPlayed).ToList();

        return currentFighting;
    }

    /// <summary>
    /// Rounds the band ends differently from the column walks: Ceil for the lower end and Floor for
    /// the upper end. A band of 2.3..7.6 therefore accepts y from 3 to 7. The x check compares
    /// against the unrounded corner values.
    /// </summary>
    public bool IsHexagonInsideBlock(HexCoord hexCoord) {
        HexCoord cornerTopLeft = _blockCachedHexBoundaries[0];
        HexCoord cornerLeft = _blockCachedHexBoundaries[1];
        HexCoord cornerRight = _blockCachedHexBoundaries[3];

        if ((hexCoord.hx < cornerLeft.hx) || (hexCoord.hx > cornerRight.hx)) {
            return false;
        }

        float slope = (cornerRight - cornerLeft).slope;

        float shift = (hexCoord.hx - cornerLeft.hx) * slope;

        int start = Mathf.CeilToInt(cornerLeft.hy + shift);
        int end = Mathf.FloorToInt(cornerTopLeft.hy + shift);

        return (hexCoord.hy >= start) && (hexCoord.hy <= end);
    }

    public void RegisterHexagon(Hexagon hexagon) {
        if (_blockHexagons.ContainsKey(hexagon.key)) {
            return;
        }

        _blockHexagons.Add(hexagon.key, hexagon);
    }

    public void UnregisterHexagon(Hexagon hexagon) {
        if (!_blockHexagons.ContainsKey(hexagon.key)) {
            return;
        }

        _blockHexagons.Remove(hexagon.key);
    }

    private static int getNewBlockIndex() {
        return _currentBlockIndex++;
    }
}
