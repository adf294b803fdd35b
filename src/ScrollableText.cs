/*
 * Sizes a Text element inside a ScrollRect so its content area grows with the text, and lets
 * callers set the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollableText : MonoBehaviour {
    public Text txtContent;
    private float _initContentHeight;
    private RectTransform _contentRect;
    private Vector2 _contentOrgSize;
    private bool _isInitialized;

    // Use this for initialization
    void Start() {
        Initialize();
    }

    public void Initialize() {
        // Runs once; SetContentText also calls it, so text set before Start still has its original
        // height recorded.
        if(_isInitialized) {
            return;
        }

        _contentRect = (RectTransform)txtContent.transform;
        _initContentHeight = _contentRect.rect.height;
        _contentOrgSize = _contentRect.sizeDelta;

        _isInitialized = true;
        calculateContentSize();
    }

    public void SetContentText(string text) {
        txtContent.text = text;
        Initialize();
        calculateContentSize();
    }

    private void calculateContentSize() {
        // The height grows by the text's preferred height minus the original height: an original
        // 200 and a preferred 500 give a sizeDelta height of 300, with the width left at its
        // original value.
        float scrollableTextHeight = txtContent.preferredHeight - _initContentHeight;
        _contentRect.sizeDelta = new Vector2(_contentOrgSize.x, scrollableTextHeight);
    }

    public void SetVerticalPosition(float position) {
        GetComponent<ScrollRect>().verticalNormalizedPosition = position;
    }
}
