/*
 * Front end of a drop-down: it shows the current selection in a label, opens the DropDownMenu from
 * either of two buttons, and raises onSelectedChange when the menu confirms a different item.
 * CreateDropDownList hands the items to the menu, and the menu reports the initial pick through
 * its created event and later picks through its confirm event. The list keeps its own copy of the
 * selected object and its order, so it can bring the menu back to that selection each time it
 * opens.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DropDownList : MonoBehaviour {
    private const string DEFAULT_DROPDOWN_MENU_ITEM_PREFAB =
        "Prefabs/GUI/DropDownList/DropDownMenuItem";

    public Button btnOpenMenu;

    public Button btnSelected;

    public Text textSelected;

    public DropDownMenu dropDownMenu;

    private object _selectedObj;

    private int _selectedObjOrder;

    private OnSelectedChange _onSelectedChangeCallback;

    public event OnSelectedChange onSelectedChangeCallback {
        add { _onSelectedChangeCallback += value; }
        remove { _onSelectedChangeCallback -= value; }
    }

    public object SelectedData {
        get { return _selectedObj; }
    }

    private void Start() {
        addListeners();
    }

    private void addListeners() {
        if(btnOpenMenu != null) {
            btnOpenMenu.onClick.AddListener(onBtnOpenMenuClicked);
        }

        if(btnSelected != null) {
            btnSelected.onClick.AddListener(onBtnOpenMenuClicked);
        }

        if(dropDownMenu != null) {
            // Each Set...Event call replaces any earlier handler, so these become the menu's only
            // created and confirm handlers.
            dropDownMenu.SetOnCreatedEvent(onDropDownMenuCreated);
            dropDownMenu.SetOnConfirmEvent(onDropDownMenuConfirmed);
        }
    }

    public void EmitOnSelectedChange(object selected) {
        // Invokes the delegate directly; callers check GetOnSelectedChangeCallback first, because
        // invoking a null delegate throws.
        _onSelectedChangeCallback(selected);
    }

    public OnSelectedChange GetOnSelectedChangeCallback() {
        return _onSelectedChangeCallback;
    }

    public void SetOnSelectedChangeEvent(OnSelectedChange onSelectedChangeEvent) {
        // Clears existing subscribers so the given handler becomes the only one.
        _onSelectedChangeCallback = null;
        _onSelectedChangeCallback += onSelectedChangeEvent;
    }

    private void onBtnOpenMenuClicked() {
        if(dropDownMenu != null) {
            // The menu deactivates itself after setup and after hiding, so it is reactivated
            // before its selection is restored and the panel slides in.
            dropDownMenu.gameObject.SetActive(true);
            dropDownMenu.SelectItem(_selectedObj, _selectedObjOrder);
            dropDownMenu.TogglePanel();
        }
    }

    private void onDropDownMenuCreated(object selectedObj, int selectedObjOrder) {
        setSelectedObj(selectedObj, selectedObjOrder);

        if(dropDownMenu != null) {
            dropDownMenu.gameObject.SetActive(false);
        }
    }

    private void onDropDownMenuConfirmed(object selectedObj, int selectedObjOrder) {
        object oldSelectedObj = _selectedObj;
        // Uses Equals, so re-confirming an equal value, such as the same string, raises no change
        // event.
        if(!oldSelectedObj.Equals(selectedObj)) {
            setSelectedObj(selectedObj, selectedObjOrder);
            if(GetOnSelectedChangeCallback() != null) {
                EmitOnSelectedChange(_selectedObj);
            }
        }
    }

    public void CreateDropDownList(
        List<object> items,
        object initSelectedItem = null,
        string listItemPrefab = DEFAULT_DROPDOWN_MENU_ITEM_PREFAB
        ) {
        if(dropDownMenu != null) {
            dropDownMenu.CreateItems(listItemPrefab, items, initSelectedItem);
        }
    }

    public void Hide() {
        if(dropDownMenu != null) {
            dropDownMenu.HidePanel();
        }
    }

    private void setSelectedObj(object selectedObj, int selectedObjOrder) {
        _selectedObj = selectedObj;
        _selectedObjOrder = selectedObjOrder;

        // Only string selections produce label text; any other type gives null through the as
        // cast.
        string selectedObjString = (_selectedObj as string);

        if(textSelected != null) {
            textSelected.text = selectedObjString;
        }
    }

    public void AddBtnOpenMenuListener(UnityAction callback) {
        if(btnOpenMenu != null) {
            btnOpenMenu.onClick.AddListener(callback);
        }
    }

    public void AddBtnSelectedListener(UnityAction callback) {
        if(btnSelected != null) {
            btnSelected.onClick.AddListener(callback);
        }
    }

    public void AddBtnConfirmListener(UnityAction callback) {
        if(dropDownMenu != null) {
            dropDownMenu.AddBtnConfirmListener(callback);
        }
    }

    public void AddBtnBackListener(UnityAction callback) {
        if(dropDownMenu != null) {
            dropDownMenu.AddBtnBackListener(callback);
        }
    }

    public delegate void OnSelectedChange(object newSelected);
}
