/*
 * Fills the page's frames in order from the given items; extra frames are left untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPage : MonoBehaviour {

    public List<ItemFrame> items;

    public void SetItems(List<BackpackItem> itms)
    {
        for (int i = 0; i < itms.Count; i++)
        {
            items[i].SetItem(itms[i]);
        }
    }
}
