/*
 * Stacks content blocks vertically inside this object's RectTransform and grows that container
 * downward when the blocks overflow its height. Start caches the container and its initial height.
 * FitContentBlocks must run before ReplaceContentBlock, because it stores the top and bottom
 * padding that the replacement reuses. ReplaceContentBlock lays the new block into the old block's
 * slot, shifts every later block, resizes the container and writes the new block into the caller's
 * array. It then returns a promise for the chosen swap animation, built on EffectUtil.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;

public class ScrollContentFitter : MonoBehaviour
{
    public enum ReplaceEffect {
        NONE = -1,
        SLIDE_FROM_BOTTOM,
        SLIDE_FROM_LEFT,
        SLIDE_FROM_RIGHT
    }

    private RectTransform _contentContainer;
    /// <summary>
    /// Captured once in Start, so later size changes of the container are not picked up.
    /// </summary>
    private float _contentContainerHeight;
    /// <summary>
    /// Stored in absolute units by FitContentBlocks and reused by ReplaceContentBlock.
    /// </summary>
    private float _paddingTop;
    private float _paddingBottom;
    public float slideDownDuration = 0.2f;
    public float slideSideDuration = 0.2f;
    public float slideDownDisplacementPercent = 0.03f;

    public void FitContentBlocks(RectTransform[] contentBlocks, float paddingTopPercent, float paddingBottomPercent)
    {
        ResetContentContainer();
        _paddingTop = paddingTopPercent * _contentContainerHeight;
        _paddingBottom = paddingBottomPercent * _contentContainerHeight;

        // Example: container height 1000, padding 0.1 and 0.05, blocks 200 and 300 tall. Top
        // padding is 100, the first centre is at y -200 and the second at -450. The total is 100 +
        // 500 + 50 = 650, which fits, so offsetMin stays as ResetContentContainer left it.
        float currentHeight = _paddingTop;
        foreach (RectTransform child in contentBlocks)
        {
            float positionY = currentHeight + child.rect.height / 2;
            child.anchoredPosition = new Vector2(child.anchoredPosition.x, -positionY); 
            currentHeight += child.rect.height;
        }
        currentHeight += _paddingBottom;

        // An overflow example: a total of 1300 in a 1000 container gives offsetMin.y -300,
        // extending the bottom edge down by the excess.
        float offsetY = -(currentHeight - _contentContainerHeight);
        if (currentHeight > _contentContainerHeight) {
            _contentContainer.offsetMin = new Vector2(_contentContainer.offsetMin.x, offsetY);
        }
    }

    public IPromise ReplaceContentBlock(RectTransform[] contentBlocks, RectTransform newContentBlock, int oldContentBlockIndex, ReplaceEffect replaceEffect = ReplaceEffect.NONE) {
        // Only an index at or past the end is treated as a no-op.
        if(oldContentBlockIndex >= contentBlocks.Length) {
            return Promise.Resolved();
        }
        // The old block is kept here because its array slot is overwritten with the new block
        // before the effect runs; the caller's array changes in place.
        RectTransform oldContentBlock = contentBlocks[oldContentBlockIndex];

        float currentHeight = _paddingTop;
        if (oldContentBlockIndex - 1 >= 0) {
            RectTransform lastBlock = contentBlocks[oldContentBlockIndex-1];
            Vector2 lastPos = lastBlock.anchoredPosition;
            // The slot's top is the previous block's bottom edge: a centre at -450 with height 300
            // gives |-450 - 150| = 600.
            currentHeight = Mathf.Abs(lastPos.y - lastBlock.rect.height / 2);
        }
        float newPositionY = currentHeight + newContentBlock.rect.height / 2;
        currentHeight += newContentBlock.rect.height;
        newContentBlock.anchoredPosition = new Vector2(newContentBlock.anchoredPosition.x, -newPositionY);

        // move the following blocks down 
        for(int i = oldContentBlockIndex + 1; i < contentBlocks.Length; i++) {
            float positionY = currentHeight + contentBlocks[i].rect.height / 2;
            contentBlocks[i].anchoredPosition = new Vector2(contentBlocks[i].anchoredPosition.x, -positionY); 
            currentHeight += contentBlocks[i].rect.height;
        }
        currentHeight += _paddingBottom;

        // stretch down the bottom part if the new block is higher than the old one
        float offsetY;
        if (currentHeight <= _contentContainerHeight) {
            offsetY = 0;
        } else {
            // This also subtracts offsetMax.y. With offsetMax.y 0, height 1000 and a total of
            // 1200, offsetMin.y becomes -200. A total that fits resets offsetMin.y to 0, shrinking
            // the container back.
            offsetY = -(currentHeight - _contentContainer.offsetMax.y - _contentContainerHeight);
        }
        _contentContainer.offsetMin = new Vector2(_contentContainer.offsetMin.x, offsetY);

        // swap content blocks
        contentBlocks[oldContentBlockIndex] = newContentBlock;

        // run effect
        return replaceContentBlockEffect(oldContentBlock, newContentBlock, replaceEffect);
    }

    private IPromise replaceContentBlockEffect(RectTransform oldContentBlock, RectTransform newContentBlock, ReplaceEffect replaceEffect) {
        switch (replaceEffect) {
            case ReplaceEffect.SLIDE_FROM_BOTTOM: 
                return replaceFromBottom(oldContentBlock, newContentBlock, slideDownDuration, slideDownDisplacementPercent * _contentContainerHeight);

            case ReplaceEffect.SLIDE_FROM_LEFT:
                return replaceFromSide(oldContentBlock, newContentBlock, slideSideDuration, false);

            case ReplaceEffect.SLIDE_FROM_RIGHT:
                return replaceFromSide(oldContentBlock, newContentBlock, slideSideDuration, true);

            case ReplaceEffect.NONE:
                // Swaps activation instantly, with no animation.
                newContentBlock.gameObject.SetActive(true);
                oldContentBlock.gameObject.SetActive(false);
                return Promise.Resolved();
        }
        // Values outside the listed cases also resolve at once and leave both blocks' activation
        // unchanged.
        return Promise.Resolved();
    }

    private IPromise replaceFromSide(RectTransform oldContentBlock, RectTransform newContentBlock, float duration, bool direction) {
        newContentBlock.gameObject.SetActive(true);
        // hide oldContentBlock after the sliding
        var oldContentOrigPos = oldContentBlock.anchoredPosition;
        return Promise.All(
            EffectUtil.Instance.Slide(oldContentBlock, _contentContainer, duration, true, direction, false),
            EffectUtil.Instance.Slide(newContentBlock, _contentContainer, duration, true, direction, true)
        ).Then(() => {
            oldContentBlock.gameObject.SetActive(false);
            oldContentBlock.anchoredPosition = oldContentOrigPos;
        });
    }

    private IPromise replaceFromBottom(RectTransform oldContentBlock, RectTransform newContentBlock, float duraion, float displacement) {
        // The new block stays inactive until the old one has faded and slid. The old block's
        // position and full opacity are restored before it is deactivated.
        newContentBlock.gameObject.SetActive(false);
        var oldContentOrigPos = oldContentBlock.anchoredPosition;
        return fadeAndSlide(oldContentBlock, duraion, displacement, false).Then(() => {
            oldContentBlock.anchoredPosition = oldContentOrigPos;
            EffectUtil.Instance.SetGameObjectOpacity(oldContentBlock.gameObject, 1);
            oldContentBlock.gameObject.SetActive(false);
            newContentBlock.gameObject.SetActive(true);
            return fadeAndSlide(newContentBlock, duraion, displacement, true);
        });
    }

    private IPromise fadeAndSlide(RectTransform contentBlock, float duration, float displacement, bool direction) {
        // isDown always equals direction, so the incoming block (true) and the outgoing block
        // (false) get opposite values for both the slide and the fade.
        bool isDown = direction ? true : false;
        IPromise[] promises = {
            EffectUtil.Instance.SlideDisplacement(contentBlock, displacement, duration, false, direction, isDown),
            EffectUtil.Instance.Fade(contentBlock.gameObject, duration, direction)
        };
        return Promise.All(promises);
    }

    public void ResetContentContainer() {
        _contentContainer.offsetMin = Vector2.zero;
        _contentContainer.offsetMax = Vector2.zero;
    }

    // Use this for initialization
    void Start ()
    {
        // FitContentBlocks and ResetContentContainer depend on this cached container, so they need
        // Start to have run first.
        _contentContainer = gameObject.GetComponent<RectTransform>();
        _contentContainerHeight = _contentContainer.rect.height;
        _paddingTop = 0;
        _paddingBottom = 0;
    }
}
