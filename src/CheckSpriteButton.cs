using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Check button that swaps the image and highlight sprites when checked.
/// </summary>
public class CheckSpriteButton : CheckButton {
    public Sprite checkedSprite;

    public Sprite checkedHighlightedSprite;

    private SpriteState _origSpriteState;

    protected override void onInitialize() {
        // Captured once so Uncheck can restore the original highlighted sprite.
        _origSpriteState = spriteState;
    }

    protected override void onCheck() {
        setButtonSprite(checkedSprite, checkedHighlightedSprite);
    }

    protected override void onUncheck() {
        // Keeps the current image sprite, so only the highlight and pressed sprites go back to the
        // originals.
        setButtonSprite(image.sprite, _origSpriteState.highlightedSprite);
    }

    private void setButtonSprite(Sprite sprite, Sprite highlightedSprite = null) {
        if(sprite != null) {
            image.sprite = sprite;
        }

        if(highlightedSprite != null) {
            // Builds a fresh state, so any disabled or selected sprites set earlier are cleared.
            var spriteState = new SpriteState();
            spriteState.pressedSprite = highlightedSprite;
            spriteState.highlightedSprite = highlightedSprite;
            this.spriteState = spriteState;
        }
    }
}
