/*
 * Runs the shop screen, where a shop panel and a bag panel share one area, switched by
 * ToggleStoreBag, and four kind toggles filter whichever panel is active. _isToggling, mirrored by
 * groupHideLayer being active, stops a new switch from starting until the current hide-then-show
 * chain resolves and clears it. The money label is updated in place from the success callbacks of
 * the checkout and sell modals.
 */
using System;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopScreen : MonoBehaviour {

	public ShopPanel shopPanel;
	public BagPanel bagPanel;
	public ModalCheckout checkoutPanel;
	public ModalSell sellPanel;
	public GameObject bagTitle;
	public GameObject shopTitle;
	public ToggleButton toggleAll;
	public ToggleButton toggleMonster;
	public ToggleButton toggleProp;
	public ToggleButton toggleLand;
	public Button btnBack;
	public GameObject groupHideLayer;
	public Text txtMoney;

	private bool _isToggling;
	private bool _isStore = true;
	private string _currentKind = "All";
	private ShopItemPage _shopItemPage;
	

	private void Start() {
		txtMoney.text = UserManager.Instance.CurrentGc().money.ToString();
		bagPanel.Initialize();
		shopPanel.Initialize();
		checkoutPanel.setOnProcessSuccess(onPurchaseSuccess);
		sellPanel.setOnProcessSuccess(onSellSuccess);
		btnBack.onClick.AddListener(() => {
			ScenesController.Instance.BackToPreviousScreen();
		});
		// Start hides the first page's items before playing its show animation, so they grow in
		// from zero.
		_shopItemPage = shopPanel.swipePage.GetCurrentPage().GetComponent<ShopItemPage>();
		_shopItemPage.HideAllItems();
		setToggleButtons();
		_shopItemPage.ShowAnimation();
	}
	#region Button and toggle event

	public void setToggleButtons() {
		setToggleButton( toggleAll, "All" );
		setToggleButton( toggleMonster, "Monster" );
		setToggleButton( toggleLand, "Land" );
		setToggleButton( toggleProp, "Prop" );
	}

	public IPromise SwitchItemKind( string kind, IItemPanel panel ) {
		return panel.AnimationHidePanel().Then( () => {
			return panel.AnimationShowPanel( kind );
		} ).Then(() => {
			SetToggling( false );
		});
	}

	public void ToggleStoreBag() {
		if ( _isToggling )
			return;

		SetToggling(true);
		// toggleAll is switched on while _isToggling is true, so its listener returns without
		// starting another switch.
		toggleAll.isOn = true;
		// Titles are set from _isStore before it flips, so leaving the store shows the bag title.
		bagTitle.SetActive( _isStore );
		shopTitle.SetActive( !_isStore );
		_shopItemPage = shopPanel.swipePage.GetCurrentPage().GetComponent<ShopItemPage>();
		if(_isStore) {
			OpenBagPanel();
		} else {
			OpenShopPanel();
		}
	}

	public IPromise OpenBagPanel() {
		return shopPanel.AnimationHidePanel().Then( () => {
			return bagPanel.InitPage( "All" );
		}).Then(() => {
			return bagPanel.AnimationShowPanel( "All" );			
		}).Then( () => {
			_currentKind = "All";
			SetToggling(false);
			// _isStore changes only once the animation chain completes.
			_isStore = false;
		} );
	}

	public IPromise OpenShopPanel() {
		return bagPanel.AnimationHidePanel().Then( () => {
			return shopPanel.AnimationShowPanel( "All" );
		} ).Then( () => {
			_currentKind = "All";
			SetToggling( false );
			_isStore = true;
		} );
	}



	private void setToggleButton( ToggleButton tbtn, string kind ) {
		tbtn.onValueChanged.AddListener( ( bool value ) => {
			// Ignores turn-off events, reselecting the current kind, and changes made during
			// another switch.
			if ( _isToggling || value == false || kind == _currentKind )
				return;
			SetToggling(true);
			_currentKind = kind;
			IItemPanel panel;
			if(_isStore) {
				panel = shopPanel;
			}  else {
				panel = bagPanel;
			}



			SwitchItemKind( kind, panel );



		} );
	}

	private void SetToggling(bool isToggling) {
		groupHideLayer.SetActive(isToggling);
		_isToggling = isToggling;
	}
	#endregion

	#region ValderixGoAdapter

	private void onPurchaseSuccess( Monster monster ) {
		// The balance is recomputed from the displayed text: 500 minus price 100 times amount 2
		// gives 300.
		txtMoney.text = ( Convert.ToInt32( txtMoney.text ) - monster.money * checkoutPanel.GetAmount() ).ToString();
	}

	private void onSellSuccess( Monster monster ) {
		// Selling adds sell_price times the sold amount to the displayed balance.
		txtMoney.text = ( Convert.ToInt32(txtMoney.text) + monster.sell_price * sellPanel.GetAmount()).ToString();
	}
	#endregion
}
