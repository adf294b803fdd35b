/*
 * Lays items out left to right inside a container RectTransform, sizing every item from the first
 * one added and widening the container's right edge once items pass one page. SetListViewContainer
 * must run before ClearList or AddToList, because it records the container rect and its starting
 * edges.
 */
using UnityEngine;

public class ListViewHorizontal : ListView {
    private float MARGIN_W = 10f;

    private int MAX_ITEM_COUNT_PER_PAGE = 3;

    // Use this for initialization
    void Start() {}

    public void SetListViewContainer(Transform listViewContainer) {
        _listview = listViewContainer;
        InitProperties();
    }

    public override void ClearList() {
        base.ClearList();

        _listviewRect.offsetMin = new Vector2(_listviewInitLeft, _listviewRect.offsetMin.y);
        _listviewRect.offsetMax = new Vector2(_listviewInitRight, _listviewRect.offsetMax.y);
        NGUITools.DestroyChildren(_listview);

        _itemCountPerPage = -1;
        _currentItemCount = 0;
    }

    public override void AddToList(string resourcePath, object data) {
        GameObject prefab = Resources.Load(resourcePath) as GameObject;
        GameObject objToAdd = Instantiate(prefab, new Vector3(_listviewX, _listviewY), prefab.transform.rotation) as GameObject;
        RectTransform objRect = (RectTransform)objToAdd.transform;

        if(isListEmpty()) {
            // The page count is the container width divided by the item prefab's height, floored
            // and capped at MAX_ITEM_COUNT_PER_PAGE. Example: width 600 and height 150 give 4,
            // capped to 3, so each item is 600/3 - 3*10/2 = 185 wide.
            _itemCountPerPage = System.Convert.ToInt32(System.Math.Floor(_listviewRect.rect.width / objRect.rect.height));
            _itemCountPerPage = (_itemCountPerPage <= MAX_ITEM_COUNT_PER_PAGE) ? _itemCountPerPage : MAX_ITEM_COUNT_PER_PAGE;
            _calculatedWidth = (_listviewRect.rect.width / _itemCountPerPage) - (_itemCountPerPage * MARGIN_W / 2);
        }

        float listviewHeight = ((RectTransform)_listview).rect.height;

        objRect.sizeDelta = new Vector2(_calculatedWidth, (listviewHeight - (2 * MARGIN_W)));
        float objWidth = objRect.rect.width;
        // Item n, counted from 0, is centred half a width plus n widths and n+1 margins from the
        // left edge: with width 185 the first sits at 102.5 and the second at 297.5.
        float calculatedX = _listviewX + (objWidth / 2) + (_currentItemCount * objWidth) + ((_currentItemCount + 1) * MARGIN_W);

        objToAdd.transform.position = new Vector3(calculatedX, _listview.position.y);
        objRect.sizeDelta = new Vector2(objWidth, objRect.rect.height);

        if(_currentItemCount >= _itemCountPerPage) {
            // With 3 per page, the fourth item (count 3) sets the right offset to 185, one item
            // width.
            float newBorderRightWidth = (_currentItemCount * objWidth) - (((_itemCountPerPage - 1) * objWidth));
            _listviewRect.offsetMax = new Vector2(newBorderRightWidth, _listviewRect.offsetMax.y);
        }

        objToAdd.transform.SetParent(_listview);

        _currentItemCount++;

        if(GetOnItemAddedCallback() != null) {
            // The order passed is the count after adding, so orders start at 1.
            EmitOnAdded(objToAdd, data, _currentItemCount);
        }
    }

    private void InitProperties() {
        _listviewRect = (RectTransform)_listview;
        _listviewInitLeft = _listviewRect.offsetMin.x;
        _listviewInitRight = _listviewRect.offsetMax.x;
        _listviewX = _listview.position.x;
        _listviewY = _listview.position.y;
        _listviewH = _listviewRect.rect.height;

        _listviewY = _listviewY + _listviewRect.rect.height / 2;

        _listviewX = _listviewX - _listviewRect.rect.width / 2;
    }
}
