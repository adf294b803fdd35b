/*
 * Shows one backpack slot's image and count and opens the shared description panel for it; the
 * slot's image and number are hidden whenever the count drops below one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemFrame : MonoBehaviour {

    public Text txtNumber;
    public Image itemImage;

    private BackpackItem _backpackItem;

    public ItemDescPanel itemDescPanel; 

    public int itemID {
        get
        {
            return _backpackItem.monster_id;
        }
    }

    /// <summary>
    /// Update contable item count. E.q. can be used by fertilizer
    /// </summary>
    public void UpdateItemCount(int updateCount = -1)
    {        
        // Adds updateCount to the stored count (default -1, one use), so 3 becomes 2; at 0 the
        // image and number are hidden.
        SetQuantity(_backpackItem.count_in_bag + updateCount);
        if (_backpackItem.count_in_bag < 1)
        {
            HideItem();
        }
    }

    public void SetItem(BackpackItem backpackItem)
    {
        _backpackItem = backpackItem;
        if (_backpackItem.count_in_bag < 1)
        {
            HideItem();
        }
        else
        {
            ShowItem();
        }
        txtNumber.text = backpackItem.count_in_bag.ToString();
        itemImage.sprite = PropsManager.Instance.GetMonsterSprite(backpackItem.monster_id);
        // The description panel is looked up from the object named PanelBackpack each time an item
        // is set.
        itemDescPanel = GameObject.Find("PanelBackpack").GetComponent<BackpackPanel>().itemDescPanel;
    }



    public void SetQuantity(int number)
    {
        _backpackItem.count_in_bag = number;
        txtNumber.text = _backpackItem.count_in_bag.ToString();
    }

    public void ShowItemDesc()
    {
        // Empty or unset slots open nothing.
        if (_backpackItem == null || _backpackItem.count_in_bag == 0)
        {
            return;
        }
        // Registering this frame lets the panel update this slot's count after a use.
        itemDescPanel.itemFrame = this;
        Monster monster = PropsManager.Instance.FindPropsByID(_backpackItem.monster_id);
        itemDescPanel.SetItemInfo(monster);
        itemDescPanel.ShowPanel();
    }

    public void HideItem()
    {
        txtNumber.gameObject.SetActive(false);
        itemImage.gameObject.SetActive(false);
    }

    public void ShowItem()
    {
        txtNumber.gameObject.SetActive(true);
        itemImage.gameObject.SetActive(true);
    }

}
