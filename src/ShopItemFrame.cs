/*
 * Shows one Monster shop item as its name, price and sprite. On click it fetches the item's full
 * props info and opens the shop's checkout modal with it.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemFrame : MonoBehaviour, IItemFrame {
	public Button btnItem;
	public Image imgItem;
	public Text txtName;
	public Text txtPrice;

	private Monster _item;

	public ModalCheckout checkoutPanel;

	public void SetItem( object item ) {
		_item = ( Monster )item;
		gameObject.SetActive(true);
		txtName.gameObject.SetActive(true);
		txtPrice.gameObject.SetActive(true);
		imgItem.gameObject.SetActive(true);

		txtName.text = _item.name;
		txtPrice.text = _item.money.ToString();
		imgItem.sprite = PropsManager.Instance.GetMonsterSprite( _item.id );
		// The checkout panel is found by looking up the scene's "Shop" object and its ShopScreen
		// each time an item is set.
		checkoutPanel = GameObject.Find( "Shop" ).GetComponent<SceneObject>().sceneObject.GetComponent<ShopScreen>().checkoutPanel;
	}

	private void Start() {
		btnItem.onClick.AddListener( () => {
			PropsManager.Instance.GetPropsInfo( _item.id ).Then( itm => {
				checkoutPanel.txtDescription.Initialize();
				checkoutPanel.SetItem( itm );
				checkoutPanel.AnimationShowing();
				ModalFactory.Instance.HideLoadingModal();
			} );
		} );
	}
}
