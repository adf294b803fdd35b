/*
 * Info panel for a Monster item: SetItem fills the name, description, price and sprite, and two
 * animations pop the panel open or shrink it shut. Both animations share a single busy flag, so a
 * show or close request made while either one runs is ignored until its promise chain clears the
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoBase : MonoBehaviour {
    public Text txtName;

    public ScrollableText txtDescription;

    public Text txtPrice;

    public Image imgItem;

    public Vector3 openedScale = Vector3.one;

    public Vector3 expandScale = new Vector3(1.1f, 1.1f, 1.1f);

    public Vector3 closedScale = new Vector3(0.8f, 0.0f, 0.0f);

    protected Monster _item;

    protected bool _isDescPenelShowing;

    public virtual void SetItem(Monster item) {
        _item = item;

        // All four UI references must be assigned; the price is the item's money followed by P, so
        // 250 shows as 250P.
        txtName.text = item.GetTranslastedName();
        txtDescription.SetContentText(item.GetTranslatedFeature());
        txtPrice.text = item.money.ToString() + "P";
        imgItem.sprite = Singleton<PropsManager>.Instance.GetMonsterSprite(item.id);
    }

    public virtual void Show() {
        gameObject.SetActive(true);
    }

    public virtual void Hide() {
        gameObject.SetActive(false);
    }

    public void AnimationShowing() {
        if(_isDescPenelShowing) {
            return;
        }

        _isDescPenelShowing = true;

        // Starting from closedScale, whose y and z are 0, keeps the panel flat until the animation
        // begins; it then overshoots to expandScale for 0.1 seconds and settles at openedScale for
        // another 0.1.
        gameObject.transform.localScale = closedScale;
        Show();
        Singleton<EffectUtil>.Instance
            .ChangeScale(gameObject, closedScale, expandScale, 0.1f)
            .Then(
                () => {
                    return Singleton<EffectUtil>.Instance.ChangeScale(
                        gameObject,
                        expandScale,
                        openedScale,
                        0.1f)
                    .Then(
                        () => {
                            // A normalized position of 1 puts the description scroll at the top
                            // once the panel is open.
                            txtDescription.SetVerticalPosition(1);
                            _isDescPenelShowing = false;
                        }
                        );
                }
                );
    }

    public void AnimationClosing() {
        if(_isDescPenelShowing) {
            return;
        }

        _isDescPenelShowing = true;

        Singleton<EffectUtil>.Instance
            .ChangeScale(
                gameObject,
                openedScale,
                closedScale,
                0.1f).Then(
                () => {
                    Hide();
                    _isDescPenelShowing = false;
                }
                );
    }
}
