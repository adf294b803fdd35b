/*
 * A toggle that shows its graphic and hides its target graphic when on, and does the reverse when
 * off, syncing on start and on every value change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : Toggle {

    // Use this for initialization
    new void Start () {
        
        base.Start ();
        this.onValueChanged.AddListener (updateToggleGraphic);
        updateToggleGraphic (isOn);
    }
    
    void updateToggleGraphic (bool toggleValue) {
        targetGraphic.gameObject.SetActive (!toggleValue);
        graphic.gameObject.SetActive (toggleValue);
    }
}
