/*
 * Places a hexagon object on the map by cloning a prototype or by moving a reused object, then
 * parents it under the map container. Data and rendering steps follow as chained calls that each
 * return the same builder, and Build hands back the Hexagon component.
 */
using UnityEngine;

public class HexagonBuilder {
    private GameObject _hexagonObject;
    private Hexagon _hexagon;
    
    public HexagonBuilder(HexCoord hexCoord, GameObject hexagonProto, GameObject mapContainer, bool isProtoPrefab = true) {
        if (isProtoPrefab) {
            _hexagonObject = Object.Instantiate(hexagonProto, hexCoord.ToPix(), hexagonProto.transform.rotation) as GameObject;
        } else {
            // A reused object is moved in place instead of cloned.
            _hexagonObject = hexagonProto;
            _hexagonObject.transform.position = hexCoord.ToPix();
        }

        _hexagonObject.transform.parent = mapContainer.transform;

        _hexagon = _hexagonObject.GetComponent<Hexagon>();
        _hexagon.hexCoord = hexCoord;
    }

    public HexagonBuilder SetData(string gcId, HexData hexData) {
        _hexagon.gcId = gcId;
        _hexagon.hexData = hexData;
        return this;
    }

    public HexagonBuilder RefreshStatus() {
        _hexagon.RefreshStatus();
        return this;
    }

    public HexagonBuilder RenderTerrain() {
        _hexagon.RenderTerrain(null);
        return this;
    }

    public HexagonBuilder RenderLandStatus() {
        _hexagon.RenderLandStatus(null);
        return this;
    }

    public HexagonBuilder AdjustHeight() {
        _hexagon.AdjustHeight();
        return this;
    }

    public Hexagon Build() {
        return _hexagon;
    }
}
