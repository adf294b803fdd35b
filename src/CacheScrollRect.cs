/*
 * A scroll rect that turns content items on or off after each drag step, depending on whether
 * their lower edge falls inside a band around the view's height. UpdateCache gathers every
 * descendant tagged ScrollItem, including inactive ones. contentChildNeedShow then sets each
 * item's state from cacheSizeFactor and this rect's height.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CacheScrollRect: ScrollRect
{
    public float cacheSizeFactor = 1.2f;

    public override void OnDrag(PointerEventData data)
    {
        base.OnDrag(data);
        // Runs after the base drag has moved the content, so each item's state follows the new
        // position.
        UpdateCache();
    }

    public void UpdateCache()
    {
        var scrollItems = getScrollItemsChildren();

        if(scrollItems == null) {
            return;
        }

        for (int index = 0; index < scrollItems.Length; index++)
        {
            scrollItems[index].gameObject.SetActive (true);
            var newState = contentChildNeedShow(scrollItems[index]);
            if (newState != scrollItems [index].gameObject.activeSelf) {
                scrollItems [index].gameObject.SetActive (newState);
            }
        }
    }


    Transform[] getScrollItemsChildren()
    {
        if (content != null)
        {
            // The true argument includes inactive children, so items hidden earlier can be shown
            // again.
            return content.GetComponentsInChildren<Transform>(true).Where(c => c.tag == "ScrollItem").ToArray();
        }
        return null;
    }


    bool contentChildNeedShow(Transform child)
    {
        // Uses the item's world y minus half its rect height as the lower edge.
        var childPosY = child.position.y - ((RectTransform)child).rect.height / 2;
        var parentHeight = ((RectTransform)this.transform).rect.height;
        // With factor 1.2 and a height of 500, an item stays active while its edge lies between
        // -600 and 1100.
        var visibleArea = (-cacheSizeFactor * parentHeight < childPosY) && (childPosY < (1 + cacheSizeFactor)* parentHeight);
        return visibleArea;
    }

}
