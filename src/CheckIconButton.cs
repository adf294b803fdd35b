/*
 * Check button whose checked state shows or hides a separate image object, with a short bounce on
 * click.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class CheckIconButton : CheckButton {
    public GameObject checkedImage;

    private const float CLICK_ANIM_DURATION = 0.05f;

    /// <summary>
    /// Matches the image to whatever state the button has at first initialization; a missing
    /// checkedImage is ignored.
    /// </summary>
    protected override void onInitialize() {
        setCheckImage(isChecked);
    }

    protected override void onCheck() {
        setCheckImage(CHECKED);
    }

    protected override void onUncheck() {
        setCheckImage(UNCHECKED);
    }

    protected override IPromise onClickAnimation() {
        return Singleton<EffectUtil>
            .Instance.Bounce(gameObject, CLICK_ANIM_DURATION, false);
    }


    private void setCheckImage(bool isChecked) {
        if(checkedImage == null) {
            return;
        }

        checkedImage.SetActive(isChecked);
    }
}
