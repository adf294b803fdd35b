/*
 * One page of the shop grid, built from item frames arranged in three shelves of three plus the
 * shelf objects, assuming at least nine frames and three shelves. ShowAnimation reveals shelves 0
 * to 2 in order. HideAnimation hides shelves 2 to 0 and then waits two more steps. Each shelf step
 * waits SequenceTime, animates its three items at once, and animates the shelf itself after the
 * third item.
 */
using System;
using System.Collections.Generic;
using RSG;
using UnityEngine;

public class ShopItemPage : MonoBehaviour {
	public List<ShopItemFrame> items;
	public List<GameObject> shelves;
	public float SequenceTime = 0.1f;
	public float showHideDurationSecond = 0.2f;
	public List<Monster> monsters;

	public void SetItems( List<Monster> mons ) {
		// Fills frames in list order; a list longer than items throws, and frames past its count
		// keep their previous content.
		for ( var i = 0; i < mons.Count; i++ ) {
			items[i].SetItem( mons[i] );
		}
	}

	public IPromise HideAnimation() {
		Func<IPromise>[] sequenceFunc = new Func<IPromise>[] { () => HideShelfItems( 2 ), () => HideShelfItems( 1 ), () => HideShelfItems( 0 ), () => TimerUtil.Instance.WaitFor( SequenceTime * 2 ) };

		return Promise.Sequence( sequenceFunc );
	}


	public IPromise ShowAnimation() {
		Func<IPromise>[] sequenceFunc = new Func<IPromise>[] { () => ShowShelfItems( 0 ), () => ShowShelfItems( 1 ), () => ShowShelfItems( 2 ) };

		return Promise.Sequence( sequenceFunc );
	}

	private IPromise ShowShelfItems( int shelfIndex ) {
		// Shelf n covers frames 3n to 3n+2, so shelf 1 uses frames 3, 4 and 5.
		var startIndex = shelfIndex * 3;

		return TimerUtil.Instance.WaitFor( SequenceTime ).Then( () => {
			ShowItemAnimation( items[startIndex].gameObject );
			ShowItemAnimation( items[startIndex + 1].gameObject );
			ShowItemAnimation( items[startIndex + 2].gameObject ).Then( () =>
				ShowItemAnimation( shelves[shelfIndex] )
			);
		} );
	}

	private IPromise HideShelfItems( int shelfIndex ) {
		var startIndex = shelfIndex * 3;

		// The step's promise resolves once the item animations start, not when they end, so the
		// sequence advances every SequenceTime.
		return TimerUtil.Instance.WaitFor( SequenceTime ).Then( () => {
			HideItemAnimation( items[startIndex].gameObject );
			HideItemAnimation( items[startIndex + 1].gameObject );
			HideItemAnimation( items[startIndex + 2].gameObject ).Then( () =>
				HideItemAnimation( shelves[shelfIndex] )
			);
			return Promise.Resolved();
		} );
	}

	public void ShowAllItems() {
		foreach ( var item in items ) {
			item.transform.localScale = Vector3.one;
		}
		foreach ( var shelf in shelves ) {
			shelf.transform.localScale = Vector3.one; ;
		}
	}

	public void HideAllItems() {
		foreach ( var item in items ) {
			item.transform.localScale = Vector3.zero;
		}
		foreach ( var shelf in shelves ) {
			shelf.transform.localScale = Vector3.zero; ;
		}
	}

	private IPromise ShowItemAnimation( GameObject go ) {
		return EffectUtil.Instance.ScaleBounce( go, showHideDurationSecond );
	}

	private IPromise HideItemAnimation( GameObject go ) {
		return EffectUtil.Instance.Scale( go, showHideDurationSecond, false );
	}
}
