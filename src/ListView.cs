/*
 * Abstract base for list views: it holds the container transform, geometry fields that subclasses
 * fill in, an item count and a single item-added callback. Sizes use -1 to mean not yet
 * calculated, and ClearList sets them back to that.
 */
using UnityEngine;

public abstract class ListView : MonoBehaviour {
    public Transform _listview;

    protected RectTransform _listviewRect;

    protected float _listviewX;

    protected float _listviewY;

    protected float _listviewW;

    protected float _listviewH;

    protected float _listviewInitBottom;

    protected float _listviewInitTop;

    protected float _listviewInitLeft;

    protected float _listviewInitRight;

    protected int _currentItemCount;

    protected int _itemCountPerPage = -1;

    protected float _calculatedHeight = -1;

    protected float _calculatedWidth = -1;

    private OnItemAdded _onItemAddedCallback;

    public delegate void OnItemAdded(GameObject gameObject, object data, int order);

    protected event OnItemAdded OnItemAddedCallback {
        add { _onItemAddedCallback += value; }
        remove { _onItemAddedCallback -= value; }
    }

    // Use this for initialization
    void Start() {}

    // Update is called once per frame
    void Update() {}

    public void EmitOnAdded(GameObject gameObject, object data, int order) {
        // Invokes the delegate directly, so callers check GetOnItemAddedCallback for null first.
        _onItemAddedCallback(gameObject, data, order);
    }

    public OnItemAdded GetOnItemAddedCallback() {
        return _onItemAddedCallback;
    }

    public void SetOnAddedEvent(OnItemAdded onAddedevent) {
        // Replaces, rather than adds to, any earlier handler.
        _onItemAddedCallback = null;
        _onItemAddedCallback += onAddedevent;
    }

    public virtual void ClearList() {
        _calculatedHeight = -1;
        _calculatedWidth = -1;
    }

    /// <summary>
    /// The base version adds nothing; subclasses create and place the item.
    /// </summary>
    public virtual void AddToList(string resourcePath, object data) {}

    protected bool isListEmpty() {
        return _currentItemCount == 0;
    }
}
