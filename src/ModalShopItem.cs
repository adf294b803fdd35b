/*
 * Shop dialog for a Monster item, built on ItemInfoBase: it tracks the chosen amount and total
 * price, and AfterItemUpdated sends the update to UserManager, then reports success and closes the
 * dialog. The success and failure callbacks each hold one handler, set through their setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalShopItem : ItemInfoBase {
    #region delegates
    public delegate void OnProcessSuccess(Monster monster);
    #endregion

    public delegate void OnProcessFailed(Monster monster);

    public Text txtAmount;

    public Text txtTotal;

    public Text txtMoney;

    protected ModalShopItem.OnProcessSuccess onProcessSuccess;

    protected ModalShopItem.OnProcessFailed onProcessFailed;

    protected int _totalPrice;

    protected int _itemAmount = 1;

    public void setOnProcessSuccess(OnProcessSuccess callback) {
        onProcessSuccess = callback;
    }

    public void setOnProcessFailed(OnProcessFailed callback) {
        onProcessFailed = callback;
    }

    public override void SetItem(Monster item) {
        base.SetItem(item);
    }

    public virtual void SetAmount(int number) {
        if(!CheckAmount(ref number)) {
            return;
        }
        SetValues(number);
    }

    public int GetAmount() {
        return _itemAmount;
    }

    public void AddAmount() {
        SetAmount(_itemAmount + 1);
    }

    public void SubtractAmount() {
        SetAmount(_itemAmount - 1);
    }

    public virtual bool CheckAmount(ref int number) {
        if(number < 0) {
            number = 0;
            return true;
        }
        return false;
    }

    public virtual void SetValues(int number) {
        _itemAmount = number;
        // The total is the amount times the item's money: 3 of an item costing 50 stores 150 and
        // shows $150.
        _totalPrice = number * _item.money;
        txtAmount.text = number.ToString();
        txtTotal.text = "$" + _totalPrice.ToString();
    }

    public virtual void AfterItemUpdated(string msgTranslationKey, int count, int totalPrice) {
        Singleton<UserManager>
            .Instance
            .UpdateBackpackItem(
                _item.id,
                count,
                totalPrice
                )
            .Then(
                () => {
                    // All follow-up work waits for the backpack update promise: hide the loading
                    // modal, notify success, show the optional localized message, close the panel,
                    // refresh the money label and reset the amount.
                    Singleton<ModalFactory>.Instance.HideLoadingModal();
                    if(onProcessSuccess != null) {
                        onProcessSuccess(_item);
                    }

                    if(msgTranslationKey != null) {
                        Singleton<ModalFactory>
                            .Instance
                            .ShowMessage(I2.Loc.ScriptLocalization.Get(msgTranslationKey));
                    }

                    AnimationClosing();
                    UpdateMoney();
                    SetAmount(0);
                });
    }

    protected void processFailed(string errorMsgTranslationKey) {
        if(onProcessFailed != null) {
            onProcessFailed(_item);
        }

        Singleton<ModalFactory>.Instance.HideLoadingModal();
        // The failure callback and hiding the loading modal happen before the throw, so both run
        // even though the method then raises an exception carrying the localized error text.
        throw new System.Exception(I2.Loc.ScriptLocalization.Get(errorMsgTranslationKey));
    }

    public void UpdateMoney() {
        // The money shown is read from the record returned by CurrentGc.
        txtMoney.text = Singleton<UserManager>.Instance.CurrentGc().money.ToString();
    }
}
