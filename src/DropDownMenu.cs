/*
 * Slide-up selection panel: CreateItems fills a ListViewSelect with item prefabs and marks one as
 * selected, SelectItem stores the selected object and its order and moves the list to it, and the
 * confirm button reports that pair through the confirm event before sliding the panel away. A
 * three-state status of closed, opened and sliding guards the slide animations, so show and hide
 * requests made mid-slide are dropped. The created and confirm events each hold one handler set by
 * their Set methods, and their Emit methods are called here only after a null check.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class DropDownMenu : MonoBehaviour {
    public enum PanelStatus {
        CLOSED,
        OPEND,
        SLIDING
    }

    public Button btnBack;

    public Button btnConfirm;

    public ListViewSelect listViewSelect;

    public ToggleGroup toggleGroup;

    public float slideTime = 0.2f;

    private RectTransform _scrollSelectRect;

    private float _scrollSelectHeight;

    private Vector2 _scrollSelectShowPos;

    private Vector2 _scrollSelectHidePos;

    private PanelStatus _panelStatus;

    private object _selectedItem;

    private int _selectedItemOrder;

    private OnConfirm _onConfirmCallback;

    private OnCreated _onCreatedCallback;

    private event OnConfirm onConfirmCallback {
        add { _onConfirmCallback += value; }
        remove { _onConfirmCallback -= value; }
    }

    private event OnCreated onCreatedCallback {
        add { _onCreatedCallback += value; }
        remove { _onCreatedCallback -= value; }
    }

    private void Start() {
        // Layout and listeners are set up while the object is active, then it hides itself until
        // DropDownList opens it.
        initScrollSelect();
        gameObject.SetActive(false);
    }

    private void initScrollSelect() {
        initPanel();
        initScrollList();
        addButtonListeners();
    }

    private void initPanel() {
        _scrollSelectRect = gameObject.GetComponent<RectTransform>();
        _scrollSelectHeight = _scrollSelectRect.rect.height;

        _scrollSelectShowPos = _scrollSelectRect.anchoredPosition;
        // The hidden position is one panel height below the authored one: a panel 300 high
        // anchored at (0, 0) hides at (0, -300).
        _scrollSelectHidePos = _scrollSelectShowPos - new Vector2(0f, _scrollSelectHeight);

        setPanelPosition(_scrollSelectHidePos);

        _panelStatus = PanelStatus.CLOSED;
    }

    private void initScrollList() {
        if(listViewSelect != null) {
            listViewSelect.InitProperties();
        }
    }

    private void addButtonListeners() {
        if(btnBack != null) {
            btnBack.onClick.AddListener(onBtnBackClicked);
        }

        if(btnConfirm != null) {
            btnConfirm.onClick.AddListener(onBtnConfirmClicked);
        }
    }

    /// <param name="initSelectedItem">若為空 則預設第一個為選中項目</param>
    public void CreateItems(string itemPrefab,
                            List<object> items,
                            object initSelectedItem = null) {
        // An empty list leaves the menu unchanged and raises no created event.
        if(listViewSelect == null || items.Count == 0) {
            return;
        }

        listViewSelect.ClearList();
        listViewSelect.SetOnAddedEvent(onItemAdded);

        object selectedItem = (initSelectedItem != null) ? initSelectedItem : items[0];
        // Orders count from 1, so 0 means no item equals the selected one; with duplicates the
        // last match wins. Example: items A, B, C with initSelectedItem B give order 2, and a null
        // initSelectedItem picks A, order 1.
        _selectedItemOrder = 0;
        for(int i = 0; i < items.Count; i++) {
            if(items[i].Equals(selectedItem)) {
                _selectedItemOrder = i + 1;
            }

            listViewSelect.AddToList(itemPrefab, items[i]);
        }

        SelectItem(selectedItem, _selectedItemOrder);

        if(GetOnCreatedCallback() != null) {
            EmitOnCreated(_selectedItem, _selectedItemOrder);
        }
    }

    private void onItemAdded(GameObject gameObject, object data, int order) {
        var menuItemCtrl = gameObject.GetComponent<DropDownMenuItem>();

        if(toggleGroup != null) {
            menuItemCtrl.SetToggleGroup(toggleGroup);
        }

        menuItemCtrl.SetItem(data, order);

        //第1次還是要以選擇為主
        if(order == _selectedItemOrder) {
            menuItemCtrl.SelectItem();
        }
    }

    public IPromise SelectItem(object item, int order, bool isAnim = false) {
        object oldSelectedItem = _selectedItem;
        _selectedItem = item;
        _selectedItemOrder = order;

        if(listViewSelect != null) {
            var menuItemCtrl = listViewSelect.GetItem(order).GetComponent<DropDownMenuItem>();
            menuItemCtrl.SelectItem();

            // The != here compares references, so an equal but distinct object still scrolls;
            // otherwise the list jumps to the item without animation and the promise resolves at
            // once.
            if(isAnim && oldSelectedItem != item) {
                return listViewSelect.ScrollToItem(order);
            }
            else {
                listViewSelect.SetToItem(order);
                return Promise.Resolved();
            }
        }

        return Promise.Resolved();
    }

    private void onBtnBackClicked() {
        HidePanel();
    }

    private void onBtnConfirmClicked() {
        // Reports the current selection before hiding; HidePanel does nothing if the panel is
        // mid-slide.
        if(GetOnConfrimCallback() != null) {
            EmitOnConfrim(_selectedItem, _selectedItemOrder);
        }

        HidePanel();
    }

    public void EmitOnConfrim(object selectedItem, int selectedItemOrder) {
        _onConfirmCallback(selectedItem, selectedItemOrder);
    }

    public OnConfirm GetOnConfrimCallback() {
        return _onConfirmCallback;
    }

    public void SetOnConfirmEvent(OnConfirm onConrimEvent) {
        // Clears any earlier handler so this one becomes the only confirm handler.
        _onConfirmCallback = null;
        _onConfirmCallback += onConrimEvent;
    }

    public void EmitOnCreated(object selectedItem, int selectedItemOrder) {
        _onCreatedCallback(selectedItem, selectedItemOrder);
    }

    public OnCreated GetOnCreatedCallback() {
        return _onCreatedCallback;
    }

    public void SetOnCreatedEvent(OnCreated onCreatedEvent) {
        _onCreatedCallback = null;
        _onCreatedCallback += onCreatedEvent;
    }

    public IPromise TogglePanel() {
        // A sliding panel matches neither branch, so toggling during an animation is ignored.
        if(_panelStatus == PanelStatus.CLOSED) {
            return ShowPanel();
        }
        else if(_panelStatus == PanelStatus.OPEND) {
            return HidePanel();
        }

        return Promise.Resolved();
    }

    public IPromise ShowPanel() {
        if(_panelStatus == PanelStatus.OPEND || _panelStatus == PanelStatus.SLIDING) {
            return Promise.Resolved();
        }

        _panelStatus = PanelStatus.SLIDING;
        return Singleton<EffectUtil>.Instance
            .SlideDisplacement(
                _scrollSelectRect,
                _scrollSelectHeight,
                slideTime,
                isHorizontal: false,
                isVertical: true)
            .Then(
                () => {
                    // Status becomes opened only after the slide promise resolves; until then both
                    // show and hide return immediately.
                    _panelStatus = PanelStatus.OPEND;
                }
                );
    }

    public IPromise HidePanel() {
        if(_panelStatus == PanelStatus.CLOSED || _panelStatus == PanelStatus.SLIDING) {
            return Promise.Resolved();
        }

        _panelStatus = PanelStatus.SLIDING;
        return Singleton<EffectUtil>.Instance
            .SlideDisplacement(
                _scrollSelectRect,
                _scrollSelectHeight,
                slideTime,
                isHorizontal: false,
                isVertical: false)
            .Then(
                () => {
                    _panelStatus = PanelStatus.CLOSED;
                    // Deactivating after the slide is why DropDownList reactivates the object
                    // before opening it.
                    gameObject.SetActive(false);
                }
                );
    }

    private void setPanelPosition(Vector2 position) {
        _scrollSelectRect.anchoredPosition = position;
    }

    public void AddBtnConfirmListener(UnityEngine.Events.UnityAction callback) {
        if(btnConfirm != null) {
            btnConfirm.onClick.AddListener(callback);
        }
    }

    public void AddBtnBackListener(UnityEngine.Events.UnityAction callback) {
        if(btnBack != null) {
            btnBack.onClick.AddListener(callback);
        }
    }

    public delegate void OnConfirm(object selectedObj, int selectedObjOrder);

    public delegate void OnCreated(object selectedObj, int selectedObjOrder);
}
