/*
 * Fills a SwipePage with shop pages of pageCount monsters each and animates switching between item
 * kinds. Showing rebuilds the pages for the kind and plays the current page's show animation.
 * Hiding plays the current page's hide animation and deactivates the pager. It then restores that
 * page's scale, returns to page 0, and scales page 0's items to zero, ready for the next show.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour, IItemPanel {
	public SwipePage swipePage;

	private List<Monster> _monsters;
	private bool _isInitialized;
	private ShopItemPage _shopItemPage;
	public int pageCount = 9;

	private void Start() {
		Initialize();
	}

	public void Initialize() {
		// Start and outside callers may both call this; later calls do nothing.
		if ( _isInitialized ) {
			return;
		}

		swipePage.Initialize();
		SetItems( PropsManager.Instance.GetReleasedShopItems() );
		_isInitialized = true;
	}
	

	public void SetItemsByKind( string kind ) {
		SetItems( PropsManager.Instance.GetShopitemsByKind( kind ) );
	}

	public void SetItems( object items ) {
		_monsters = ( List<Monster> )items;
		// Page count is rounded up: 20 monsters at 9 per page gives 2, then 3 pages. An empty list
		// still gets one empty page.
		var numberOfPages = _monsters.Count / pageCount;
		if ( _monsters.Count % pageCount != 0 )
			numberOfPages++;

		swipePage.RemoveAllPages();

		if ( numberOfPages == 0 ) {
			addNewPage();
		} else {
			for ( var i = 0; i < numberOfPages; i++ ) {
				addNewPage();
			}
		}

		var monsterPages = CommonUtil.SplitList( _monsters, pageCount );
		for ( var i = 0; i < monsterPages.Count; i++ ) {
			swipePage.GetPage( i ).GetComponent<ShopItemPage>().SetItems( monsterPages[i] );
		}
	}

	private void addNewPage() {
		var prefab = Instantiate( Resources.Load( "Prefabs/Shop/ShopItemsPage" ) ) as GameObject;
		swipePage.AddPage( prefab );
	}

	public IPromise AnimationHidePanel() {
		_shopItemPage = swipePage.GetCurrentPage().GetComponent<ShopItemPage>();
		return _shopItemPage.HideAnimation().Then( () => {
			swipePage.gameObject.SetActive( false );
			_shopItemPage.ShowAllItems();
			swipePage.SetToPage(0);
			_shopItemPage = swipePage.GetCurrentPage().GetComponent<ShopItemPage>();
			_shopItemPage.HideAllItems();
		} );
	}

	public IPromise AnimationShowPanel( string kind ) {
		SetItems( PropsManager.Instance.GetShopitemsByKind( kind ) );
		_shopItemPage = swipePage.GetCurrentPage().GetComponent<ShopItemPage>();
		_shopItemPage.HideAllItems();
		swipePage.gameObject.SetActive( true );
		return _shopItemPage.ShowAnimation();
	}
}
