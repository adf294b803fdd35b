/*
 * Toggle-style button that tracks a checked flag and leaves the visual change to subclasses
 * through the onInitialize, onCheck and onUncheck hooks. Initialization runs once, either from
 * Start or lazily from the first Check or Uncheck, so the hooks see the state from before the
 * change first.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class CheckButton : Button {
    private bool _isChecked;

    private bool _isInitialized;

    protected bool CHECKED = true;

    protected bool UNCHECKED;

    public bool isChecked {
        get { return _isChecked; }
    }


    public IPromise PlayOnClickAnimation() {
        return onClickAnimation();
    }

    protected virtual void onInitialize() {}

    protected virtual void onCheck() {}

    protected virtual void onUncheck() {}

    protected virtual IPromise onClickAnimation() {
        return Promise.Resolved();
    }

    /// <summary>
    /// Does nothing when already checked, so onCheck fires only on an actual change from false to
    /// true.
    /// </summary>
    public void Check() {
        if(_isChecked) {
            return;
        }

        // Initializing before the state change lets onInitialize capture the unchecked look before
        // onCheck replaces it.
        if(!_isInitialized) {
            initialize();
        }

        setCheckedState(CHECKED);
        onCheck();
    }

    public void Uncheck() {
        if(!_isChecked) {
            return;
        }

        if(!_isInitialized) {
            initialize();
        }

        setCheckedState(UNCHECKED);
        onUncheck();
    }

    private void setCheckedState(bool isChecked) {
        _isChecked = isChecked;
    }

    private void initialize() {
        if(_isInitialized) {
            return;
        }

        onInitialize();

        _isInitialized = true;
    }


    private void Start() {
        base.Start();

        initialize();
    }
}
