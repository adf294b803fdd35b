/*
 * Tracks the one selected hexagon and the gcId whose hexagons are highlighted, reacting to screen
 * clicks while enabled. Selecting a cell first deselects any different previous one. It then runs
 * the group highlight, the hexagon's select step and a camera move together while placing the
 * pointer. The info panel appears 0.3 s after the select step, and only if the hexagon then
 * reports itself selected.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using RSG;

public class HexagonSelectManager : Singleton<HexagonSelectManager> {
    public const bool HIGHLIGHT = true;
    public const bool UNHIGHLIGHT = false;

    private Hexagon _selectedHexagon;
    /// <summary>
    /// Starts as "-1", which the first highlight call compares against like any other gcId.
    /// </summary>
    private string _highlightedGcId = "-1";

    public Hexagon selectedHexagon {
        get {
            return _selectedHexagon;
        }
    }

    public string highlightedGcId {
        get {
            return _highlightedGcId;
        }
    }

    public IPromise SelectHexagonOn(HexCoord hexCoord) {
        Hexagon hexagon = Singleton<HexagonManager>.Instance.GetHexagon(hexCoord);

        if (hexagon == null) {
            return Promise.Resolved();
        }

        Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.HexagonMapEvents.SelectLand());

        // Reselecting the same hexagon skips the deselect and panel hide but still runs its select
        // step again.
        if (_selectedHexagon != null) {
            if (_selectedHexagon != hexagon) {
                _selectedHexagon.DeselectHexagon();
                Singleton<HexagonInfoPanel>.Instance.HideHexagonInfoPanel();
            }
        }

        _selectedHexagon = hexagon;

        // The pointer is placed at once, while the returned promise waits for all three steps.
        IPromise selectHexagon = Promise.All(highlightHexagonsWith(_selectedHexagon.gcId), updateSelectedHexagon(), Singleton<CameraView>.Instance.MoveTo(hexCoord, 0.5f));
        Singleton<SelectPointerRenderer>.Instance.RenderSelectPointerOn(_selectedHexagon);

        return selectHexagon;
    }

    /// <summary>
    /// Runs every highlight or unhighlight animation in parallel and resolves when all have
    /// finished.
    /// </summary>
    public IPromise HighlightHexagons(Hexagon[] hexagons, bool isHighlight = HIGHLIGHT) {
        return Promise.All(hexagons.Select(hexagon => {
            return isHighlight? hexagon.HighlightHexagon() : hexagon.UnhighlightHexagon();            
        }).ToArray());        
    }

    public IPromise Refresh() {
        if (_selectedHexagon == null) {
            return Promise.Resolved();
        }

        IPromise refreshSelect = Promise.All(highlightHexagonsWith(_selectedHexagon.gcId), updateSelectedHexagon());
        Singleton<SelectPointerRenderer>.Instance.UpdateSelectPointerOn(_selectedHexagon);

        return refreshSelect;
    }

    /// <summary>
    /// Leaves the highlighted hexagons and _highlightedGcId untouched, so a later selection in the
    /// same gcId will not highlight again.
    /// </summary>
    public void ResetSelectedHexagon() {
        _selectedHexagon = null;
        Singleton<SelectPointerRenderer>.Instance.DestroySelectPointer();
    }

    // private methods
    private void addListeners() {
        InputManager.ScreenClick += onScreenClick;
    }

    private void removeListeners() {
        InputManager.ScreenClick -= onScreenClick;
    }

    /// <summary>
    /// Ignored while no map setting is loaded; the selection promise is not awaited.
    /// </summary>
    private void onScreenClick(Vector3 screenPosition) {
        if (MapUtils.mapSetting == null) {
            return;
        }

        HexCoord hexCoord = MapUtils.ScreenToMapHexCoordRound(Singleton<CameraView>.Instance.camera, screenPosition);
        SelectHexagonOn(hexCoord);
    }

    private void OnEnable() {
        addListeners();
    }

    private void OnDisable() {
        removeListeners();
    }

    private IPromise updateSelectedHexagon() {
        if (_selectedHexagon == null) {
            return Promise.Resolved();
        }

        // Captured locally so a selection change during the 0.3 s wait still shows the panel for
        // this hexagon.
        var currentSelectedHexagon = _selectedHexagon;
        return currentSelectedHexagon.SelectHexagon().Then(() => {
            if (currentSelectedHexagon.isSelected) {                
                Singleton<TimerUtil>.Instance.WaitFor(0.3f)
                .Then(() => Singleton<HexagonInfoPanel>.Instance.ShowHexagonInfo(currentSelectedHexagon));
            }
        });
    }

    private IPromise highlightHexagonsWith(string gcId) {
        Dictionary<string, Hexagon> hexagonsWithGcId = Singleton<HexagonManager>.Instance.GetHexagonsByGcId(gcId);

        // no need to highlight, hexagons not available or gcId is same like before
        if ((hexagonsWithGcId == null) || (_highlightedGcId == gcId)) {
            return Promise.Resolved();
        }

        string oldGcId = _highlightedGcId;
        Dictionary<string, Hexagon> hexagonsWithOldGcId = Singleton<HexagonManager>.Instance.GetHexagonsByGcId(oldGcId);
        // Recorded before any animation starts, so a call arriving meanwhile already compares
        // against the new gcId.
        _highlightedGcId = gcId;

        // The wild gcId is recorded but never highlighted; only the previous group is
        // unhighlighted.
        if (gcId == Hexagon.WILD_GCID) {
            if (hexagonsWithOldGcId == null) {
                return Promise.Resolved();
            }

            return HighlightHexagons(hexagonsWithOldGcId.Values.ToArray(), UNHIGHLIGHT);
        } else {
            if (hexagonsWithOldGcId == null) {
                return HighlightHexagons(hexagonsWithGcId.Values.ToArray());
            } else {
                return Promise.All(
                    HighlightHexagons(hexagonsWithGcId.Values.ToArray()), // highlight new hexagons
                    HighlightHexagons(hexagonsWithOldGcId.Values.ToArray(), UNHIGHLIGHT) // unhighlight old hexagons
                );        
            }
        }        
    }
}
