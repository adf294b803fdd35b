/*
 * One row of the drop-down: it shows an item's text, joins the menu's toggle group, and when its
 * toggle turns on it tells the parent DropDownMenu to select its item and order with animation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DropDownMenuItem : MonoBehaviour {
    public Text itemText;

    public ToggleButton toggleButton;

    private DropDownMenu _dropDownMenu;

    private object _item;

    private int _order;

    public void SetToggleGroup(ToggleGroup toggleGroup) {
        if(toggleButton != null) {
            toggleButton.group = toggleGroup;
        }
    }

    public void SetItem(object item, int order) {
        _item = item;
        _order = order;

        if(itemText != null) {
            itemText.text = item.ToString();
        }
    }

    public void SelectItem() {
        if(toggleButton != null && !toggleButton.isOn) {
            toggleButton.isOn = true;
        }
    }

    private void onItemSelected(bool value) {
        // Only the switch to on selects; a false value, or a row with no parent menu, is ignored.
        if(value && _dropDownMenu != null) {
            _dropDownMenu.SelectItem(_item, _order, isAnim: true);
        }
    }

    private void addToggleClickedListener() {
        if(toggleButton != null) {
            toggleButton.onValueChanged.AddListener(onItemSelected);
        }
    }

    private void Start() {
        _dropDownMenu = gameObject.GetComponentInParent<DropDownMenu>();

        addToggleClickedListener();
    }
}
