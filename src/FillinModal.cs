/*
 * Modal text-entry dialog that reports the typed text through a confirm callback or signals a
 * cancel. OpenModal initializes once if needed, shows the object, then applies callbacks, title,
 * starting text and focus. The Confirm and Cancel buttons clear the field, invoke the stored
 * callback and hide the modal. Callbacks live in events that persist between openings, and button
 * listeners are added only in the one-time initialize, which runs from Start or from the first
 * OpenModal.
 */
using UnityEngine;
using UnityEngine.UI;


public class FillinModal : MonoBehaviour
{
    public delegate void OnConfirm(string inputText);
    public delegate void OnCancel();
    /// <summary>
    /// Each event holds at most one handler, since the Set methods clear it before adding.
    /// </summary>
    event OnConfirm onConfirmCallback;
    event OnCancel onCancelCallback;
    /// <summary>
    /// Guards initialize so button listeners are added only once, however often the modal opens.
    /// </summary>
    private bool _isInitialized = false;

    public Text txtTitle;
    public InputField inputField;
    public Button btnConfrim;
    public Button btnCancel;

    public void EmitOnConfrim(string inputText)
    {
        this.onConfirmCallback(inputText);
    }

    public OnConfirm GetOnConfirmCallback()
    {
        return this.onConfirmCallback;
    }

    public void SetOnConfirmEvent(OnConfirm onConfrimEvent)
    {
        this.onConfirmCallback = null;
        this.onConfirmCallback += onConfrimEvent;
    }

    public void EmitOnCancel()
    {
        this.onCancelCallback();
    }

    public OnCancel GetOnCancelCallback()
    {
        return this.onCancelCallback;
    }

    public void SetOnCancelEvent(OnCancel onCancelEvent)
    {
        this.onCancelCallback = null;
        this.onCancelCallback += onCancelEvent;
    }

    public void OpenModal(string titleText = null, string editText = null, OnConfirm onConfirmCallback = null, OnCancel onCancelCallback = null)
    {
        if (!this._isInitialized)
        {
            initialize();
        }

        this.showModal();
        // A null argument leaves the previous opening's callback in place, so that callback fires
        // again.
        this.setCallbacks(onConfirmCallback, onCancelCallback);
        this.setTitle(titleText);
        this.setInputField(editText);
        this.focusOnInputField();
    }

    private void showModal()
    {
        this.gameObject.SetActive(true);
    }

    private void hideModal()
    {
        this.gameObject.SetActive(false);
    }

    private void setTitle(string titleText = null)
    {
        if (this.txtTitle != null)
        {
            // A null or empty title hides the title text instead of showing a blank line.
            if (titleText == null || titleText.Equals(string.Empty))
            {
                this.txtTitle.gameObject.SetActive(false);
            }
            else
            {
                this.txtTitle.gameObject.SetActive(true);
                this.txtTitle.text = titleText;
            }
        }
    }

    private void setInputField(string editText = null)
    {
        if (this.inputField != null)
        {
            if (editText == null)
            {
                this.inputField.text = string.Empty;
            }
            else
            {
                this.inputField.text = editText;
            }
        }
    }

    private void setCallbacks(OnConfirm onConfirmCallback, OnCancel onCancelCallback)
    {
        if (onConfirmCallback != null)
        {
            this.SetOnConfirmEvent(onConfirmCallback);
        }

        if (onCancelCallback != null)
        {
            this.SetOnCancelEvent(onCancelCallback);
        }
    }

    private void focusOnInputField()
    {
        if (this.inputField != null)
        {
            this.inputField.ActivateInputField();
            this.inputField.Select();
        }
    }

    private void addBtnListeners()
    {
        if (this.btnConfrim != null)
        {
            this.btnConfrim.onClick.AddListener(onBtnConfirmClicked);
        }

        if (this.btnCancel != null)
        {
            this.btnCancel.onClick.AddListener(onBtnCancelClicked);
        }
    }

    private void onBtnConfirmClicked()
    {
        // Without an input field the confirm callback still fires, with an empty string.
        string inputText = string.Empty;
        if (this.inputField != null)
        {
            inputText = this.inputField.text;
            // The text is read before the field is cleared, so the callback gets what the user
            // typed.
            setInputField(null);
        }

        if (GetOnConfirmCallback() != null)
        {
            EmitOnConfrim(inputText);
        }

        // Hiding comes after the callback, so the callback runs while the modal is still active.
        hideModal();
    }

    private void onBtnCancelClicked()
    {
        if (this.inputField != null)
        {
            setInputField(null);
        }

        if (GetOnCancelCallback() != null)
        {
            EmitOnCancel();
        }

        hideModal();
    }

    private void initialize()
    {
        if (this._isInitialized)
        {
            return;
        }

        // The object is active while the title, field and listeners are set up, then hidden until
        // OpenModal shows it.
        this.gameObject.SetActive(true);
        this.setTitle(null);
        this.setInputField(null);
        this.addBtnListeners();
        this._isInitialized = true;
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Returns at once if OpenModal has already initialized the modal.
        initialize();
    }
}
