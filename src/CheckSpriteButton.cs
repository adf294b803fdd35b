using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Check button that swaps the image and highlight sprites when checked.
/// </summary>
public class CheckSpriteButton : CheckButton {
    public Sprite checkedSprite;

    public Sprite checkedHighlightedSprite;

    private SpriteState _origSpriteState;

    private Sprite _origSprite;

    protected override void onInitialize() {
        // Captured once so Uncheck can restore the original image and highlighted sprites.
        _origSpriteState = spriteState;
        _origSprite = image.sprite;
    }

    protected override void onCheck() {
        setButtonSprite(checkedSprite, checkedHighlightedSprite);
    }

    protected override void onUncheck() {
        // The image, highlight and pressed sprites go back to the originals.
        setButtonSprite(_origSprite, _origSpriteState.highlightedSprite);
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
