/*
 * A vertical list that stacks prefab items top-down inside the list rect. Each item gets the list
 * width minus MARGIN_H_PERCENT and keeps its aspect ratio. InitProperties caches the rect, its
 * starting top and bottom offsets, its width and the world position of its top edge. AddToList
 * places item n with its centre at -(n+0.5) item heights and stretches the bottom offset to cover
 * all items. ClearList destroys the items, restores the saved offsets and resets the position and
 * count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListViewSimple : ListView
{
    /// <summary>
    /// The fraction of the list width removed from each item: 0.15 leaves 85 percent.
    /// </summary>
    public float MARGIN_H_PERCENT = 0.15f;
    private List<GameObject> items = new List<GameObject> ();

    public override void ClearList()
    {
        base.ClearList ();

        foreach (GameObject item in items) {
            GameObject.Destroy (item);
        }
        items.Clear ();

        _listviewRect.offsetMin = new Vector2 (_listviewRect.offsetMin.x, _listviewInitBottom);
        _listviewRect.offsetMax = new Vector2 (_listviewRect.offsetMax.x, _listviewInitTop);
        _listviewRect.anchoredPosition = Vector2.zero;
        NGUITools.DestroyChildren (_listview);
        _currentItemCount = 0;
    }

    public override void AddToList(string resourcePath, object data)
    {
        var prefab = Resources.Load (resourcePath) as GameObject;
        var listItem = Instantiate (prefab, new Vector3 (_listviewX, _listviewY), prefab.transform.rotation) as GameObject;
        var listItemRect = listItem.transform as RectTransform;

        /*
         * item size resize
         */
        var realListItemWidth = _listviewW * (1 - MARGIN_H_PERCENT);
        // With list width 400 and a 200x100 prefab, the item becomes 340 wide and 400/200*100*0.85
        // = 170 high.
        var realListItemHeight = _listviewW / listItemRect.rect.width * listItemRect.rect.height * (1 - MARGIN_H_PERCENT);


        listItemRect.sizeDelta = new Vector2 (realListItemWidth, realListItemHeight);

        // The third item (count 2) at height 170 gets its centre at -85 - 340 = -425.
        var itemY = -realListItemHeight / 2 - _currentItemCount * realListItemHeight;
        _currentItemCount++;

        var listViewH = _currentItemCount * realListItemHeight;
        _listviewRect.offsetMin = new Vector2 (_listviewRect.offsetMin.x, - listViewH);

        listItem.transform.SetParent (_listview);
        listItemRect.anchoredPosition = new Vector2 (listItemRect.anchoredPosition.x, itemY);
        if (GetOnItemAddedCallback () != null) {
            EmitOnAdded (listItem, data, _currentItemCount);
        }
        items.Add (listItem);
    }

    public virtual void InitProperties()
    {
        _listviewRect = _listview as RectTransform;
        _listviewInitBottom = _listviewRect.offsetMin.y;
        _listviewInitTop = _listviewRect.offsetMax.y;
        _listviewX = _listview.position.x;
        _listviewY = _listview.position.y;
        _listviewW = _listviewRect.rect.width;
        // Moves the cached y up by half the rect height; items spawn at this point before being
        // placed.
        _listviewY = _listviewY + (_listviewRect.rect.height / 2);
    }
}
