/*
 * Buying dialog built on ModalShopItem. BuyItems refuses a zero amount or a total above the
 * player's money, shows a loading modal, sends the buy request, and on success passes the returned
 * count and the negated total price to AfterItemUpdated. A failed request goes to processFailed
 * with the buying-failed message. CheckAmount adds a money limit on top of the base check.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using I2.Loc;

public class ModalCheckout : ModalShopItem
{

    public override void SetItem(Monster item)
    {
        base.SetItem(item);
        // Each newly opened item starts at an amount of zero.
        SetAmount(0);
    }

    public void BuyItems()
    {
        if (_itemAmount == 0)
        {
            return;
        }
        if (_totalPrice > Singleton<UserManager>.Instance.CurrentGc().money)
        {
            Singleton<ModalFactory>.Instance.ShowMessage(ScriptLocalization.Get("Shop/NoEnoughMoney", false));
            return;
        }

        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.No);

        var buyRequest = APIBackpack.BuyItems(_item.id, _itemAmount);
        new Promise((resolved, rejected) =>
        {
			Singleton<RequestManager>.Instance.DoQuery (buyRequest).
			Then (
				response => {
                    var count = response.DataJSONObject()["count"].AsInt;
                    // The price change is negated for a purchase: buying for 300 passes -300,
                    // while a sale passes a positive total.
                    AfterItemUpdated("Shop/BuyingComplete", count, _totalPrice*-1);
                    resolved();
				}
			).Catch(
				err => 
				{
					processFailed("Shop/BuyingFailed");
				}
			).Catch(err => Singleton<ModalFactory>.Instance.ShowMessage(err.Message));
        });
    }

    public override bool CheckAmount(ref int number)
    {
        // When the base check returns true, the amount is accepted without the money check.
        if (base.CheckAmount(ref number))
        {
            return true;
        }
        // Example: 4 items at 80 cost 320; with 300 money the amount is refused and the
        // not-enough-money message shown.
        if (number * _item.money > Singleton<UserManager>.Instance.CurrentGc().money)
        {
            Singleton<ModalFactory>.Instance.ShowMessage(ScriptLocalization.Get("Shop/NoEnoughMoney", false));
            return false;
        }
        return true;
    }
}
