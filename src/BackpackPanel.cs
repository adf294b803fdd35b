/*
 * Hides both the backpack frame and the item description panel together.
 */
using UnityEngine;

public class BackpackPanel : MonoBehaviour {

    public BackpackFrame backpackFrame;
    public ItemDescPanel itemDescPanel;

    public void Hide()
    {
        backpackFrame.HideItemFrame();
        itemDescPanel.HidePanel();
    }

}
