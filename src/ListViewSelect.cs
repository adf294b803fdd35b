/*
 * A vertical list built on ListViewSimple that can centre a chosen item in a viewport. AddToList
 * sizes each item from the list width. It pads the list top and bottom by half the viewport height
 * that one item leaves free, stacks items downward below that margin and grows the list rect's
 * bottom offset to fit. SetToItem jumps, and ScrollToItem animates, the list's anchored position
 * to the value calcItemPosition derives for a one-based item order. InitProperties must run first
 * so the viewport height is cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RSG;

public class ListViewSelect : ListViewSimple
{
    public RectTransform viewPort;

    public float scrollTime = 0.1f;
    
    private float _viewPortH;
    private float _listItemW;
    private float _listItemH;
    private float _marginTopBottom;

    /// <summary>
    /// Holds the added items in order: index i holds item order i+1. ClearList empties it.
    /// </summary>
    private List<GameObject> _listItemObjects = new List<GameObject> ();

    /** 
     * overide
     */
    public override void AddToList(string resourcePath, object data)
    {
        RectTransform listItem = loadListItem (resourcePath);
        GameObject listItemObject = listItem.gameObject;
        _listItemObjects.Add (listItemObject);
        resizeListItem (listItem);

        // Calculate Y Position of list item.
        calcTopBottomMargin ();
        // With viewport height 400 and item height 100, the margin is 150, so the first item's
        // centre sits at -200 and the second's at -300.
        var itemY = - _marginTopBottom + - _listItemH / 2 - _currentItemCount * _listItemH;

        _currentItemCount++;

        // extend the height of listview RectTransform :(2 * _marginTopBottom)
        var listViewH = _currentItemCount * _listItemH + (2 * _marginTopBottom);
        // With two such items, the bottom offset becomes -(2*100 + 300) = -500.
        _listviewRect.offsetMin = new Vector2 (_listviewRect.offsetMin.x, -listViewH);

        // Assign list item to listview rect.
        listItemObject.transform.SetParent (_listview);
        listItem.anchoredPosition = new Vector2 (listItem.anchoredPosition.x, itemY);

        if (GetOnItemAddedCallback () != null) {
            EmitOnAdded (listItemObject, data, _currentItemCount);
        }
    }

    public override void ClearList()
    {
        base.ClearList ();
        _listItemObjects.Clear ();
    }
        

    #region GETTER
    public GameObject GetItem(int itemOrder)
    {
        // Item orders are one-based; an order out of range returns null.
        int index = itemOrder - 1;
        if (index < 0 || index >= _listItemObjects.Count) {
            return null;
        }
        return _listItemObjects [index];
    }
    #endregion

    #region SETTER
    public void SetToItem(int itemOrder)
    {
        setListViewRectPosition (calcItemPosition (itemOrder));
    }
    #endregion

    #region FUNC     
    public IPromise ScrollToItem(int itemOrder)
    {
        Vector2 listviewPos = _listviewRect.anchoredPosition;
        Vector2 targetPos = calcItemPosition (itemOrder);
        // Returns the promise from AnimationUtil so callers can chain on it.
        return Singleton<AnimationUtil>.Instance.AnimateMoveSmooth (listviewPos, targetPos, scrollTime, setListViewRectPosition);
    }

    private Vector2 calcItemPosition(int itemOrder)
    {
        // For list height 500, viewport 400, item height 100 and margin 150, item 1 gives
        // -250+150+50-200 = -250 and item 2 gives -150.
        var bottomPosition = - (_listviewRect.rect.height / 2);

        /**
         * bottomPosition(ListView Rect Bottom Position)
         * + _marginTopBottom (Top Of First Item Bottom Y)
         * + _listItemH / 2 (First Item Bottom Y Center)
         * + (itemOrder - 1) * _listItemH (Item[itemOrder] Y Center)
         **/
        var itemY = bottomPosition +  (_marginTopBottom + _listItemH / 2 + (itemOrder - 1)* _listItemH) - viewPort.rect.height / 2; 

        // Keeps the current x, so only the vertical position changes.
        return new Vector2 (_listviewRect.anchoredPosition.x, itemY);
    }

    private void setListViewRectPosition(Vector3 position)
    {
        _listviewRect.anchoredPosition = position;
    }
        
    /*
     * Object load & get it's RectTransform
     */
    private RectTransform loadListItem(string resourcePath)
    {
        var prefab = Resources.Load (resourcePath) as GameObject;
        var listItem = Instantiate (prefab, new Vector3 (_listviewX, _listviewY), prefab.transform.rotation) as GameObject;

        return listItem.transform as RectTransform;
    }

    private void resizeListItem(RectTransform listItem)
    {
        /*
         * item size resize
         */
        _listItemW = _listviewW * (1f - MARGIN_H_PERCENT);
        // Height follows the width to keep the aspect ratio, and both shrink by MARGIN_H_PERCENT;
        // the last item added sets these fields for later position math.
        _listItemH = _listviewW / listItem.rect.width * listItem.rect.height * (1f - MARGIN_H_PERCENT);

        listItem.sizeDelta = new Vector2 (_listItemW, _listItemH);
    }

    private void calcTopBottomMargin()
    {
        // This is half of the viewport height not covered by one item. It needs _listItemH, so it
        // must run after resizeListItem.
        _marginTopBottom = (_viewPortH - _listItemH) / 2;
    }

    public override void InitProperties()
    {
        base.InitProperties ();
        if (viewPort != null) {
            // Stays zero when no viewport is set, which makes the margin minus half an item.
            _viewPortH = viewPort.rect.height;
        }
    }
    #endregion
}
