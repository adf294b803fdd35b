/*
 * Indexes every loaded hexagon three ways: by x then y, by gcId then key, and by the view block it
 * was registered to, alongside a running count. In RenewHexagonsInView, the camera is snapshotted
 * into a new current block and the missing column ranges are worked out. Old blocks are evicted
 * when the count exceeds maxHexagonNum, and the missing ranges are then requested from the server.
 * ParseHexagonData turns the reply into created or updated hexagons and raises HexagonsUpdated.
 * New hexagons are registered to the current block, so a renewal must have run before
 * ParseHexagonData creates any.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Valderix.Exceptions;
using RSG;

public class HexagonManager : Singleton<HexagonManager> {
    public delegate void OnHexagonsUpdated();
    /// <summary>
    /// Static, so subscribers stay attached until ClearHexagons sets it to null.
    /// </summary>
    public static event OnHexagonsUpdated HexagonsUpdated;

    /// <summary>
    /// A soft limit: loading can exceed it, and eviction only runs at the next renewal.
    /// </summary>
    public int maxHexagonNum = 700;

    /// <summary>
    /// gcId to hexagon key to hexagon.
    /// </summary>
    private Dictionary<string, Dictionary<string, Hexagon>> _allHexagonsByGcId = new Dictionary<string, Dictionary<string, Hexagon>>();
    /// <summary>
    /// x to y to hexagon, with keys taken from coordinates cast to int.
    /// </summary>
    private Dictionary<int, Dictionary<int, Hexagon>> _allHexagonsByXY = new Dictionary<int, Dictionary<int, Hexagon>>();
    /// <summary>
    /// Every block created by a renewal, keyed by blockIndex, kept until it is emptied during
    /// eviction or cleared.
    /// </summary>
    private Dictionary<int, HexagonBlock> _allBlocks = new Dictionary<int, HexagonBlock>();

    /// <summary>
    /// Changed only by registerHexagon and unregisterHexagon; moving a hexagon between blocks
    /// leaves it as is.
    /// </summary>
    private int _hexagonCount;
    private HexagonBlock _currentViewPortHexagonBlock;

    public HexagonBlock CurrentBlock {
        get {
            return _currentViewPortHexagonBlock;
        }
    }

    /// <summary>
    /// Returns null, not an empty dictionary, when column x holds nothing.
    /// </summary>
    public Dictionary<int, Hexagon> GetHexagonsByX(int x) {
        Dictionary<int, Hexagon> hexagonsInX;
        _allHexagonsByXY.TryGetValue(x, out hexagonsInX);

        return hexagonsInX;
    }

    public Dictionary<string, Hexagon> GetHexagonsByGcId(string gcId) {
        Dictionary<string, Hexagon> hexagonsWithGcId;
        _allHexagonsByGcId.TryGetValue(gcId, out hexagonsWithGcId);

        return hexagonsWithGcId;
    }

    /// <summary>
    /// Uses the same column walk as HexagonBlock, over the camera's current cached boundaries.
    /// </summary>
    public Hexagon[] GetHexagonsInCameraViewPort() {
        HexCoord[] boundaries = Singleton<CameraView>.Instance.HexCachedBoundaries;
        HexCoord cornerTopLeft = boundaries[0];
        HexCoord cornerLeft = boundaries[1];
        HexCoord cornerRight = boundaries[3];

        float slope = (cornerRight - cornerLeft).slope;

        List<Hexagon> hexagonsInViewPort = new List<Hexagon>();

        int left = Mathf.RoundToInt(cornerLeft.hx);
        int right = Mathf.RoundToInt(cornerRight.hx);
        
        for (float i = left; i <= right; i++) {
            float shift = (i - cornerLeft.hx) * slope;

            int start = Mathf.RoundToInt(cornerLeft.hy + shift);
            int end = Mathf.RoundToInt(cornerTopLeft.hy + shift);

            Dictionary<int, Hexagon> hexagonAtI = GetHexagonsByX((int) i);
            if (hexagonAtI != null) {
                for (int j = start; j <= end; j++) {
                    if (hexagonAtI.ContainsKey(j)) {
                        hexagonsInViewPort.Add(hexagonAtI[j]);
                    }
                }
            }
        }        

        return hexagonsInViewPort.ToArray();        
    }

    /// <summary>
    /// The int cast truncates, so 2.7 looks up 2 and -0.5 looks up 0; callers should pass whole
    /// coordinates.
    /// </summary>
    public Hexagon GetHexagon(HexCoord hexCoord) {
        Dictionary<int, Hexagon> hexagonAtX = GetHexagonsByX((int) hexCoord.hx);
        Hexagon hexagon = null;

        if (hexagonAtX != null) {
            hexagonAtX.TryGetValue((int) hexCoord.hy, out hexagon);
        }

        return hexagon;
    }

    public IPromise RenewHexagonsInView() {
        // Creates and stores a new current block even when nothing needs fetching, so each call
        // adds one block.
        Dictionary<int, int[]> hexagonsToRetrieve = getHexagonsToRetrieveInView();

        if (hexagonsToRetrieve.Count == 0) {
            return Promise.Resolved();
        }

        // Runs after the new block became current, so hexagons still in view are moved into it
        // instead of destroyed.
        checkAndRemoveOldBlocks();

        Dictionary<string, string> colStringArray = convertHexagonsInViewToRequestParams(hexagonsToRetrieve);

        // The response is null when the server had no data, and afterRetrieveHexagons then skips
        // parsing.
        return retrieveHexagonsFromServer(colStringArray).Then(response => 
        {
            return afterRetrieveHexagons(response);
        });
    }

    /// <summary>
    /// Expects an array of [gcId, rows], where each row holds x and y as floats followed by five
    /// ints for HexData. An occupied coordinate is updated, otherwise a hexagon is created. The
    /// event fires whenever the top-level array is non-empty, even if nothing changed.
    /// </summary>
    public void ParseHexagonData(JSONNode hexagonData) {
        foreach (JSONArray subHexagonData in hexagonData.AsArray) {
            string gcId = subHexagonData[0];

            foreach (JSONArray actualData in subHexagonData[1].AsArray) {
                HexCoord hexCoord = new HexCoord(actualData[0].AsFloat, actualData[1].AsFloat);
                HexData hexData = new HexData(actualData[2].AsInt, actualData[3].AsInt, actualData[4].AsInt, actualData[5].AsInt, actualData[6].AsInt);
                
                if (GetHexagon(hexCoord) == null) {
                    createHexagon(gcId, hexCoord, hexData);
                } else {
                    updateHexagon(gcId, hexCoord, hexData);
                }
            }
        }

        if (hexagonData.AsArray.Count > 0) {
            emitOnHexagonsUpdated();
        }        
    }

    /// <summary>
    /// Also drops every subscriber of HexagonsUpdated.
    /// </summary>
    public void ClearHexagons() {
        clearHexagons();
        HexagonsUpdated = null;
    }

    private bool hasTooManyHexagons {
        get {
            return _hexagonCount > maxHexagonNum;
        }
    }
    
    // register registered hexagons dictionary
    private void registerHexagon(Hexagon hexagon) {
        // Occupancy is checked by coordinate, so a second hexagon at the same cell is ignored and
        // the count stays one per cell.
        if (GetHexagon(hexagon.hexCoord) != null) {
            return;
        }

        registerHexagonByXY(hexagon.hexCoord, hexagon);
        registerHexagonByGcId(hexagon.gcId, hexagon);

        // Dereferences the current block, so this throws if no renewal has set one yet.
        registerHexagonToBlock(_currentViewPortHexagonBlock.blockIndex, hexagon);

        _hexagonCount++;
    }

    private void registerHexagonByXY(HexCoord hexCoord, Hexagon hexagon) {
        Dictionary<int, Hexagon> hexagonsInX = GetHexagonsByX((int) hexCoord.hx);

        if (hexagonsInX != null) {
            if (hexagonsInX.ContainsKey((int) hexCoord.hy)) {
                return;
            }
        } else {
            hexagonsInX = new Dictionary<int, Hexagon>();
            _allHexagonsByXY.Add((int) hexCoord.hx, hexagonsInX);
        }

        hexagonsInX.Add((int) hexCoord.hy, hexagon);
    }

    private void registerHexagonByGcId(string gcId, Hexagon hexagon) {
        Dictionary<string, Hexagon> hexagonsWithGcId = GetHexagonsByGcId(gcId);

        if (hexagonsWithGcId != null) {
            if (hexagonsWithGcId.ContainsKey(hexagon.key)) {
                return;
            }
        } else {
            hexagonsWithGcId = new Dictionary<string, Hexagon>();
            _allHexagonsByGcId.Add(gcId, hexagonsWithGcId);
        }

        hexagonsWithGcId.Add(hexagon.key, hexagon);
    }

    private void registerHexagonToBlock(int blockIndex, Hexagon hexagon) {
        HexagonBlock hexagonBlock;

        if (!_allBlocks.TryGetValue(blockIndex, out hexagonBlock)) {
            return;
        }

        hexagonBlock.RegisterHexagon(hexagon);
    }

    // unregister registered hexagons dictionary
    private void unregisterHexagon(int blockIndex, Hexagon hexagon) {
        // Returns early when nothing is stored at the coordinate, so the count drops once per
        // registered cell.
        if (GetHexagon(hexagon.hexCoord) == null) {
            return;
        }

        unregisterHexagonByXY(hexagon.hexCoord);
        unregisterHexagonByGcId(hexagon.gcId, hexagon);

        unregisterHexagonFromBlock(blockIndex, hexagon);

        _hexagonCount--;
    }

    private void unregisterHexagonByXY(HexCoord hexCoord) {
        Dictionary<int, Hexagon> hexagonsInX = GetHexagonsByX((int) hexCoord.hx);

        if (hexagonsInX == null) {
            return;
        }

        if (!hexagonsInX.ContainsKey((int) hexCoord.hy)) {
            return;
        }

        hexagonsInX.Remove((int) hexCoord.hy);
    }

    private void unregisterHexagonByGcId(string gcId, Hexagon hexagon) {
        Dictionary<string, Hexagon> hexagonsWithGcId = GetHexagonsByGcId(gcId);

        if (hexagonsWithGcId == null) {
            return;
        }

        if (!hexagonsWithGcId.ContainsKey(hexagon.key)) {
            return;
        }

        hexagonsWithGcId.Remove(hexagon.key);
    }

    private void unregisterHexagonFromBlock(int blockIndex, Hexagon hexagon) {
        HexagonBlock hexagonBlock;

        if (!_allBlocks.TryGetValue(blockIndex, out hexagonBlock)) {
            return;
        }
               
        hexagonBlock.UnregisterHexagon(hexagon);
    }

    private Dictionary<int, int[]> getHexagonsToRetrieveInView() {
        _currentViewPortHexagonBlock = new HexagonBlock(Singleton<CameraView>.Instance.HexCachedBoundaries, Singleton<CameraView>.Instance.HexBoundaries);
        _allBlocks.Add(_currentViewPortHexagonBlock.blockIndex, _currentViewPortHexagonBlock);

        return _currentViewPortHexagonBlock.GetHexagonsToRetrieveInBlock();
    }

    private void checkAndRemoveOldBlocks() {
        if (hasTooManyHexagons) {
            // Sorting the keys ascending visits the oldest blocks first, since indexes only grow.
            // The current block and any block holding the center cell are skipped, and a block
            // leaves _allBlocks only once empty. The loop stops as soon as the count is back
            // within maxHexagonNum. For example, with a limit of 700 and a count of 750, an oldest
            // block of 80 with 20 still in view loses 60, leaving 690, and the loop ends.
            List<int> blockIndexes = _allBlocks.Keys.OrderBy(idx => idx).ToList();

            foreach (int blockIndex in blockIndexes) {
                if ((blockIndex != _currentViewPortHexagonBlock.blockIndex) && (!_allBlocks[blockIndex].isSelf)) {
                    destroyHexagonsInBlock(_allBlocks[blockIndex]);

                    if (_allBlocks[blockIndex].isEmpty) {
                        _allBlocks.Remove(blockIndex);
                    }
                }

                // have destroyed enough, skip ..
                if (!hasTooManyHexagons) {
                    break;
                }
            }
        }
    }

    private void destroyHexagonsInBlock(HexagonBlock hexagonBlock) {
        // Iterates a fresh array, so hexagons can leave the block during the loop.
        foreach (Hexagon hexagon in hexagonBlock.hexagons) {
            destroyHexagon(hexagonBlock.blockIndex, hexagon);
        }
    }

    /// <summary>
    /// Flattens each column into three form fields indexed by enumeration position. For example,
    /// {5: [2, 4]} as the first entry becomes col_array[0][x]=5, col_array[0][y1]=2 and
    /// col_array[0][y2]=4.
    /// </summary>
    private Dictionary<string, string> convertHexagonsInViewToRequestParams(Dictionary<int, int[]> colArray) {
        Dictionary<string, string> colStringArray = new Dictionary<string, string>();

        int i = 0;        
        foreach (KeyValuePair<int, int[]> keyValue in colArray) {
            string arrIdentifier = "col_array[" + i + "]";

            colStringArray.Add(arrIdentifier + "[x]", keyValue.Key.ToString());
            colStringArray.Add(arrIdentifier + "[y1]", keyValue.Value[0].ToString());
            colStringArray.Add(arrIdentifier + "[y2]", keyValue.Value[1].ToString());

            i++;
        }

        return colStringArray;
    }

    private IPromise<ServerResponse> retrieveHexagonsFromServer(Dictionary<string, string> colStringArray) {
        return new Promise<ServerResponse>((resolved, rejected) => {
            ValderixRequest request = APIMap.HexagonsData(colStringArray);
            Singleton<RequestManager>.Instance.DoQuery(request)
            .Then(response => 
            {
                resolved(response);
            })    
            .Catch(err => 
            {
                // no data in server, return back for normal flow
                if (err is ResponseHasErrorException) {
                    // Only this exact message on a ResponseHasErrorException becomes a null
                    // result; every other failure rejects the promise.
                    if (err.Message == "data nil") {
                        resolved(null);
                        return;
                    }
                }

                rejected(err);
            });
        });
    }

    private IPromise afterRetrieveHexagons(ServerResponse response) {
        if (response != null) {
            ParseHexagonData(response.DataJSONObject());
        }

        return Promise.Resolved();
    }

    private void createHexagon(string gcId, HexCoord hexCoord, HexData hexData) {
        Hexagon newHex = Singleton<HexagonFactory>.Instance.CreateHexagon(gcId, hexCoord, hexData);
        registerHexagon(newHex);
    }

    private void updateHexagon(string gcId, HexCoord hexCoord, HexData hexData) {
        Hexagon hexagon = GetHexagon(hexCoord);

        if (hexagon == null) {
            return;
        }

        string oldGcId = hexagon.gcId;

        // When the owner changes, the hexagon moves between gcId buckets before its data is
        // updated; the XY and block indexes stay put because the cell does not move.
        if (oldGcId != gcId) {
            unregisterHexagonByGcId(oldGcId, hexagon);
            registerHexagonByGcId(gcId, hexagon);
        }

        hexagon.UpdateHexagon(gcId, hexData);
    }

    private void destroyHexagon(int blockIndex, Hexagon hexagon) {
        // still inside current view port, move it to new hexagon block
        if (_currentViewPortHexagonBlock.IsHexagonInsideBlock(hexagon.hexCoord)) {
            unregisterHexagonFromBlock(blockIndex, hexagon);
            registerHexagonToBlock(_currentViewPortHexagonBlock.blockIndex, hexagon);
        } else {
            // Only hexagons outside the current view are removed from every index and destroyed.
            unregisterHexagon(blockIndex, hexagon);
            hexagon.DestroyHexagon();
        }
    }

    private void clearHexagons() {
        // Each block's hexagons are copied to an array before unregistering, and the three indexes
        // are emptied afterwards to drop anything left.
        foreach (HexagonBlock block in _allBlocks.Values) {
            Hexagon[] blockHexagons = block.hexagons;

            foreach (Hexagon hexagon in blockHexagons) {
                unregisterHexagon(block.blockIndex, hexagon);
                hexagon.DestroyHexagon();
            }
        }

        _allBlocks.Clear();
        _allHexagonsByGcId.Clear();
        _allHexagonsByXY.Clear();
    }

    private void emitOnHexagonsUpdated() {
        if (HexagonsUpdated != null) {
            HexagonsUpdated();
        }
    }
}
