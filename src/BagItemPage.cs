/*
 * Hands each backpack item in a list to the frame at the same index, so frame i shows item i.
 */
using UnityEngine;
using System.Collections.Generic;

public class BagItemPage : MonoBehaviour
{
    public List<BagItemFrame> itemFrames;
    private List<BackpackItem> _items;
    public void SetItems(object items)
    {
        _items = (List<BackpackItem>)items;
        for (int index = 0; index < _items.Count; index++)
        {
            itemFrames[index].SetItem(_items[index]);
        }
    }
}
