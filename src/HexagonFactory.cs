/*
 * Creates map hexagons, reusing recycled objects when a recycler is set and cloning the prefab
 * otherwise. When a hexagon leaves the map, it is handed back to the recycler or destroyed.
 */
using UnityEngine;

public class HexagonFactory : Singleton<HexagonFactory> {
    private const string HEXAGON_RECYCLE_KEY = "hexagon";

    // hexagon prefab configuration
    public GameObject mapContainer;
    public GameObject hexagonPrefab;
    public GameObjectRecycler hexagonRecycler;

    /// <summary>
    /// Returns null when either the container or the prefab is unset.
    /// </summary>
    public Hexagon CreateHexagon(string gcId, HexCoord hexCoord, HexData hexData) {
        if (mapContainer == null) {
            return null;
        }

        if (hexagonPrefab == null) {
            return null;
        }
        
        GameObject hexagonObject = null;

        bool isProtoPrefab = true;

        if (hexagonRecycler != null) {
            hexagonObject = hexagonRecycler.AcquireGameObject(HEXAGON_RECYCLE_KEY);
        }
        
        // not enough prefab, create more!
        if (hexagonObject == null) {
            hexagonObject = hexagonPrefab;
        } else {
            isProtoPrefab = false;
        }

        // isProtoPrefab tells the builder whether to clone hexagonObject or to move it in place.
        HexagonBuilder hexagonBuilder = new HexagonBuilder(hexCoord, hexagonObject, mapContainer, isProtoPrefab);

        return hexagonBuilder
               .SetData(gcId, hexData)
               .RefreshStatus()
               .RenderTerrain()
               .RenderLandStatus()
               .AdjustHeight()
               .Build();
    }

    public void RecycleHexagon(Hexagon hexagon) {
        // Destroys the object when there is no recycler or the recycler declines it.
        if (hexagonRecycler == null || !hexagonRecycler.RecycleGameObject(HEXAGON_RECYCLE_KEY, hexagon.gameObject)) {
            if (hexagon.gameObject != null) {
                Destroy(hexagon.gameObject);
            }
        }
    }
}
