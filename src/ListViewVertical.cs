/*
 * A list view that places prefab items in one or two columns below the list's top edge, using
 * world positions. The first item added to an empty list fixes the row height from its aspect
 * ratio, along with how many rows fit on a page, capped by maxItemCountPerPage. Later items reuse
 * that height. Once the count passes one page, the list rect's bottom offset grows by the
 * overflow. InitProperties runs on Start and whenever SetListViewContainer swaps the container.
 * ClearList restores the offsets and turns two-column mode off.
 */
using System;
using UnityEngine;

public class ListViewVertical : ListView
{
    /// <summary>
    /// Taken off each single-column item's width after it is placed.
    /// </summary>
    public const float MARGIN_H = 8f;
    public const float PADDING_TOP = 0f;
    public const float PADDING_BOTTOM = 0f;
    public const int MAX_ITEM_COUNT_PER_PAGE = 4;
    private bool _isTwoColumn = false;

    public float paddingTop = PADDING_TOP;
    public float paddingBottom = PADDING_BOTTOM;
    public int maxItemCountPerPage = MAX_ITEM_COUNT_PER_PAGE;

    public void SetPaddingTop(float padding)
    {
        paddingTop = padding;
    }

    public void SetPaddingBottom(float padding)
    {
        paddingBottom = padding;
    }

    public void SetMaxItemCountPerPage(int count)
    {
        maxItemCountPerPage = count;
    }

    void Start()
    {
        InitProperties();
    }

    public void SetListViewContainer(Transform listViewContainer)
    {
        _listview = listViewContainer;
        InitProperties();
    }

    public void SetTwoColumnMode(bool isTwoColumn = false)
    {
        _isTwoColumn = isTwoColumn;
    }

    public override void ClearList()
    {
        base.ClearList ();

        _listviewRect.offsetMin = new Vector2 (_listviewRect.offsetMin.x, _listviewInitBottom);
        _listviewRect.offsetMax = new Vector2 (_listviewRect.offsetMax.x, _listviewInitTop);

        NGUITools.DestroyChildren (_listview);
        // Marks the page size as unknown until the next first item recalculates it.
        _itemCountPerPage = -1;
        _currentItemCount = 0;
        _isTwoColumn = false;
    }

    public override void AddToList(string resourcePath, object data)
    {
        var prefab = Resources.Load (resourcePath) as GameObject;
        var listItem = Instantiate (prefab, new Vector3 (_listviewX, _listviewY), prefab.transform.rotation) as GameObject;
        var listItemRect = listItem.transform as RectTransform;

        var itemMaxCount = 0;
        var isNewLine = false;
        // Two columns split the list width in half.
        var itemW = _isTwoColumn ? _listviewW / 2 : _listviewW;
        
        if (isListEmpty ()) {
            _calculatedHeight = listItemRect.rect.height * (itemW / listItemRect.rect.width);
            // For example, a list height of 600, padding 0 and a row height of 140 give
            // floor(4.28) = 4 rows.
            _itemCountPerPage = Convert.ToInt32 (Math.Floor ((_listviewRect.rect.height - paddingTop) / _calculatedHeight));
            // This is a design for parent to determine max count of item per page.
            _itemCountPerPage = _itemCountPerPage <= maxItemCountPerPage ? _itemCountPerPage : maxItemCountPerPage;
        }

        listItemRect.sizeDelta = new Vector2 (itemW, _calculatedHeight);


        float itemX;
        float itemY;


        if (_isTwoColumn) {
            itemMaxCount = _itemCountPerPage * 2;
            // The left column's x sits a quarter of the list width left of the cached x.
            var defaultItemX = _listviewX - _listviewRect.rect.width / 4;
            var defaultItemY = _listviewY - listItemRect.rect.height / 2;
            // True when the current count is odd, meaning the second item of a row, which goes in
            // the right column.
            isNewLine = ((_currentItemCount + 1) % 2 == 0);

            if (isNewLine) {
                // At row height 140: count 0 goes left and count 1 goes right, both at defaultY;
                // counts 2 and 3 sit at defaultY - 140.
                itemX = defaultItemX + listItemRect.rect.width;
                itemY = defaultItemY - (_currentItemCount - 1) * listItemRect.rect.height /2;
            } else {
                itemX = defaultItemX;
                itemY = defaultItemY - (_currentItemCount) * listItemRect.rect.height /2;
            }

            listItem.transform.position = new Vector3 (itemX, itemY);

        } else {
            itemMaxCount = _itemCountPerPage;
            // Item n's centre sits n+0.5 rows below the top edge, lowered further by paddingTop.
            itemY = _listviewY - listItemRect.rect.height / 2 - _currentItemCount * listItemRect.rect.height - paddingTop;
            var itemLayoutX = listItem.transform.position.x;
            listItem.transform.position = new Vector3 (itemLayoutX, itemY);
            // Narrows the width by MARGIN_H after the item is positioned; the height stays at the
            // computed row height.
            listItemRect.sizeDelta = new Vector2 (_listviewW - MARGIN_H, listItemRect.rect.height);
        }

        // Count currrent item Number & Extend listview BG when current is over MAX number per page
        _currentItemCount++;

        if (_currentItemCount > itemMaxCount) {
            float defaultBG = 0;
            // In two columns, integer division rounds the row count up: 9 items give (9+1)/2 = 5
            // rows.
            if (_isTwoColumn) {
                // Rows used ((count + 1)/2) minus rows one page holds gives the extra height needed.
                defaultBG = ((_currentItemCount + 1) / 2) * listItemRect.rect.height - (_itemCountPerPage * listItemRect.rect.height);
            } else {
                // With one column, 4 items per page and a height of 140, the 5th item gives 700 -
                // 560 = 140 of extra height.
                defaultBG = (_currentItemCount) * listItemRect.rect.height - (_itemCountPerPage * listItemRect.rect.height);
            }
            // The offset is set from the total each time, not added to, so each call replaces the
            // last value.
            _listviewRect.offsetMin = new Vector2 (_listviewRect.offsetMin.x, -(defaultBG + paddingTop + paddingBottom));

        }

        listItem.transform.SetParent (_listview);

        if (GetOnItemAddedCallback () != null) {
            EmitOnAdded (listItem, data, _currentItemCount);
        }
    }

    public void InitProperties()
    {
        _listviewRect = _listview as RectTransform;
        _listviewInitBottom = _listviewRect.offsetMin.y;
        _listviewInitTop = _listviewRect.offsetMax.y;
        _listviewX = _listview.position.x;
        _listviewY = _listview.position.y;

        _listviewW = _listviewRect.rect.width;
        // Adds half the rect height so that item placement starts from the top edge when the pivot
        // is centred.
        _listviewY = _listviewY + (_listviewRect.rect.height / 2);
    }
}
