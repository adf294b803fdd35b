/*
 * Selling dialog for one backpack item, opened by BagItemFrame, which sets bagItemFrame before
 * filling it. Prices come from sell_price rather than the base price. SellItems sends the sell
 * request, then writes the server's remaining count into the frame and rebuilds the bag pages for
 * the panel's current kind. CheckAmount caps the amount at the frame's count.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using I2.Loc;

public class ModalSell : ModalShopItem
{

    public BagItemFrame bagItemFrame;

    public override void SetItem(Monster item)
    {
        base.SetItem(item);
        // The price label shows the sell price with a "P" suffix, replacing what the base SetItem
        // wrote.
        txtPrice.text = _item.sell_price + "P";
        SetAmount(0);
    }
    public void SellItems()
    {
        if (_itemAmount == 0)
        {
            return;
        }
        
        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.No);

        var sellRequest = APIBackpack.SellItems(_item.id, _itemAmount);
        // The bag panel is found by its object name before the request is sent.
        BagPanel bagPanel = GameObject.Find("SwipeBagPanel").GetComponent<BagPanel>();
        new Promise((resolved, rejected) =>
        {
            Singleton<RequestManager>.Instance.DoQuery(sellRequest).
            Then(response =>
            {
                var count = response.DataJSONObject()["gc_monster_count"].AsInt;
                AfterItemUpdated("Shop/SellingComplete", count, _totalPrice);
                // The remaining count returned by the server becomes the frame's count.
                bagItemFrame.SetAmount(count);
                return Promise.Resolved();
            })
            .Then(() =>
            {
                // Rebuilding the current kind's pages reflects the new count across the whole bag.
                return bagPanel.InitPage(bagPanel.currentKind);
            })
            .Catch(err =>
            {
                processFailed("Shop/SellingFailed");
            });
        });
    }

    public override bool CheckAmount(ref int number)
    {
        if (base.CheckAmount(ref number))
        {
            return true;
        }
        // Example: with 3 held, asking for 4 returns false without a message, unlike the
        // checkout's money limit.
        if (number > bagItemFrame.GetAmount())
        {
            return false;
        }
        return true;
    }

    public override void SetValues(int number)
    {
        _itemAmount = number;
        // Example: 3 items at sell_price 50 give a total of 150, shown as "$150".
        _totalPrice = number * _item.sell_price;
        txtAmount.text = number.ToString();
        txtTotal.text = "$" + _totalPrice;
    }
}
