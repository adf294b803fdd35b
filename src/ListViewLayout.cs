/*
 * A list view that lets a Unity layout group do the placing. InitProperties adds a vertical or
 * horizontal layout group once, clears old items and caches the list rect's offsets, position and
 * size. AddToList instantiates a prefab and scales it to fill the list's cross axis, keeping its
 * aspect ratio. It then grows the list rect to fit every item and reports the item through the
 * added callback. ClearList destroys the tracked items and all children and resets the count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListViewLayout : ListView
{
    public bool isVertical;
    private List<GameObject> items = new List<GameObject> ();
    /// <summary>
    /// Guards InitProperties, so the layout group is added to the list only once.
    /// </summary>
    private bool _isInitialized = false;

    public override void ClearList()
    {
        _currentItemCount = 0;

        foreach (GameObject item in items) {
            GameObject.Destroy (item);
        }
        items.Clear ();

        // Also removes children that were never tracked in items.
        NGUITools.DestroyChildren (this.transform);
    }

    public override void AddToList(string resourcePath, object data)
    {
        var listItem = Instantiate (Resources.Load (resourcePath)) as GameObject;
        var listItemRect = listItem.transform as RectTransform;
        if (isVertical) {
            var itemW = _listviewW;
            // Keeps the aspect ratio: a list width of 300 and a 100x50 prefab give a 300x150 item.
            var itemH = _listviewW / listItemRect.rect.width * listItemRect.rect.height;

            listItemRect.sizeDelta = new Vector2 (itemW, itemH);

            _currentItemCount++;

            // The total is the count times this item's height, so it fits only when all items
            // share one height.
            var listViewH = (_currentItemCount * itemH);
            this.GetComponent<RectTransform> ().sizeDelta = new Vector2 (_listviewW, listViewH);
            listItem.transform.SetParent (transform);

        } else {
            var itemH = _listviewH;
            var itemW = _listviewH / listItemRect.rect.height * listItemRect.rect.width;

            listItemRect.sizeDelta = new Vector2 (itemW, itemH);

            _currentItemCount++;

            var listViewW = (_currentItemCount * itemW);
            this.GetComponent<RectTransform> ().sizeDelta = new Vector2 (listViewW, _listviewH);
            listItem.transform.SetParent (transform);
        }

        if (GetOnItemAddedCallback () != null) {
            // The count passed is one-based, because it was incremented above.
            EmitOnAdded (listItem, data, _currentItemCount);
        }

        items.Add (listItem);
    }

    public virtual void InitProperties()
    {
        if (_isInitialized) {
            return;
        }
        CheckAndSetLayout ();
        ClearList ();
        _listviewRect = _listview as RectTransform;
        _listviewInitBottom = _listviewRect.offsetMin.y;
        _listviewInitTop = _listviewRect.offsetMax.y;
        _listviewX = _listview.position.x;
        _listviewY = _listview.position.y;
        // Width and height are read only once, so later resizes of the list rect do not change how
        // items are sized.
        _listviewW = _listviewRect.rect.width;
        _listviewH = _listviewRect.rect.height;
        _isInitialized = true;
    }

    private void CheckAndSetLayout()
    {
        HorizontalOrVerticalLayoutGroup layout;
        if (isVertical) {
            layout = _listview.gameObject.AddComponent<VerticalLayoutGroup> ();
        } else {
            layout = _listview.gameObject.AddComponent<HorizontalLayoutGroup> ();
        }
        layout.spacing = 0;
    }

    public void SetSize(Vector2 size)
    {
        _listview.GetComponent<RectTransform> ().sizeDelta = size;
    }
}
