/*
 * Shows one backpack entry as a count label and a monster sprite, and when clicked fetches that
 * monster's props info and fills the shared sell modal with it. SetItem must run before a click,
 * since the click handler and both amount methods read the stored item. SetAmount lets the sell
 * modal push the remaining count back into this frame after a sale.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using I2.Loc;

public class BagItemFrame : MonoBehaviour, IItemFrame
{
    public Text txtNumber;
    public Image itemImage;
    public ModalSell sellPanel;
    public Button btnItem;
    private BackpackItem _backpackItem;

    public void SetItem(object item)
    {
        _backpackItem = (BackpackItem)item;
        gameObject.SetActive(true);
        txtNumber.gameObject.SetActive(true);
        txtNumber.text = _backpackItem.count_in_bag.ToString();
        itemImage.gameObject.SetActive(true);
		itemImage.sprite = Singleton<PropsManager>.Instance.GetMonsterSprite(_backpackItem.monster_id);
        // The sell panel is looked up again on every SetItem through the Shop object's
        // SceneObject, replacing whatever reference was set before.
        sellPanel = GameObject.Find("Shop").GetComponent<SceneObject>().sceneObject.GetComponent<ShopScreen>().sellPanel;
    }

    void Start()
    {
        // The handler reads _backpackItem when the button is clicked, not when Start runs, so it
        // uses whichever item SetItem assigned last.
        btnItem.onClick.AddListener(
            () =>
            {
                Singleton<PropsManager>.Instance.GetPropsInfo(_backpackItem.monster_id)
                            .Then(itm =>
                            {
                                // Linking the modal to this frame lets the modal's CheckAmount
                                // limit and its post-sale count update act on this entry.
                                sellPanel.bagItemFrame = this;
                                sellPanel.txtDescription.Initialize();
                                sellPanel.SetItem(itm);
                                sellPanel.AnimationShowing();
                                Singleton<ModalFactory>.Instance.HideLoadingModal();
                            });
            });
    }

    public int GetAmount()
    {
        return _backpackItem.count_in_bag;
    }
    public void SetAmount(int number)
    {
        // The stored count and its label are updated together; no range check is done here.
        _backpackItem.count_in_bag = number;
        txtNumber.text = _backpackItem.count_in_bag.ToString();
    }

}
