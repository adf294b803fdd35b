/*
 * Shows one message in a modal: its timestamp, sender, title and content, with a delete button
 * only for private messages. Start caches the content text's original rect size, which SetMessage
 * later uses to resize the text area to fit the content. Deleting asks for confirmation, calls the
 * before-delete callback, starts the delete in MessageCenter and hides the modal without waiting
 * for the result. Closing calls the close callback with the current message.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalMessageDetail : ModalBounce {

    public Text txtTimestamp;
    public Text txtSender;
    public Text txtTitle;
    public Text txtContent;
    public Image imgSender;
    public Button btnClose;
    public Button btnDelete;
    public Transform scrollView;

    private Message message;

    public delegate void BeforeMessageDelete(Message msg);
    public delegate void OnClose(Message msg);
    
    /// <summary>
    /// These values are read from the content text at Start. SetMessage depends on them, so it must
    /// not run before Start.
    /// </summary>
    private float initContentHeight;
    private RectTransform contentRect;
    private Vector2 contentOrgSize;

    private OnClose onCloseCallback;
    private BeforeMessageDelete beforeDeleteCallback;

    private bool isPrivateMessage;

    void Start() {
        SetModalTransform(this.transform);
        btnClose.onClick.AddListener(() => {
            closeModal();
        });
        btnDelete.onClick.AddListener(() => {
            showDeleteConfirmation();
        });
        contentRect = txtContent.transform as RectTransform;
        // The height is captured before Hide so that it reflects the laid-out rect.
        initContentHeight = contentRect.rect.height;
        contentOrgSize = contentRect.sizeDelta;
        Hide();
    }

    public void SetBeforeDeleteListener(BeforeMessageDelete callback) {
        beforeDeleteCallback = callback;
    }

    public void SetOnCloseListener(OnClose callback) {
        onCloseCallback = callback;
    }

    public void SetMessage(Message msg) {
        reset();
        message = msg;
        setTimestamp();
        setSender();
        setMessageContent();
        txtTitle.text = message.title;

        // The delete button is shown for private messages and hidden for all other kinds.
        isPrivateMessage = message is PrivateMessage;
        btnDelete.gameObject.SetActive(isPrivateMessage);
    }

    private void deleteMessage() {
        if(beforeDeleteCallback != null) {
            beforeDeleteCallback(message);
        }
        Singleton<MessageCenter>.Instance.DeleteMessage(message)
            .Then(() => Singleton<ModalFactory>.Instance.HideLoadingModal())
            .Catch(err => Singleton<ModalFactory>.Instance.ShowMessage(err.ToString()));
        // The modal hides at once, while the delete request is still pending.
        Hide();
    }

    private void showDeleteConfirmation() {
        Singleton<ModalFactory>.Instance.ShowConfirm(Modal.ConfirmType.YesNo, 
            I2.Loc.ScriptLocalization.Get("Global/ConfirmDelete"), 
            deleteMessage);
    }

    private void closeModal() {
        if(onCloseCallback != null) {
            onCloseCallback(message);
        }
        Hide();
    }

    private void setMessageContent() {
        txtContent.text = message.content;
        float deltaH = 0f;
        // The height delta is reset to zero before preferredHeight is read, so the measurement
        // starts from the base height.
        contentRect.sizeDelta = new Vector2(contentOrgSize.x, deltaH);
        if (txtContent.preferredHeight >= initContentHeight) {
            // For example, if the base height is 300 and the text needs 450, deltaH is 150 and the
            // rect grows by 150. Text shorter than the base height leaves the delta at 0.
            deltaH = txtContent.preferredHeight - initContentHeight;
        }
        contentRect.sizeDelta = new Vector2(contentOrgSize.x, deltaH);
    }

    private void reset() {
        message = null;
        txtTimestamp.text = string.Empty;
        txtTitle.text = string.Empty;
        txtContent.text = string.Empty;
        txtSender.text = string.Empty;
        // The size is restored to the one cached at start, which undoes any growth from the
        // previous message.
        contentRect.sizeDelta = contentOrgSize;
    }

    private void setTimestamp() {
        if (message is PublicMessage) {
            txtTimestamp.text = ((PublicMessage)message).releaseTime.ToLocalTime().ToString();
        }
        else {
            txtTimestamp.text = message.createdAt.ToLocalTime().ToString();
        }
    }

    private void setSender() {
        if (message is PublicMessage) {
            txtSender.text = I2.Loc.ScriptLocalization.Get("Message/PublicMessage");
        }
        else if (message is PrivateMessage) {
            txtSender.text = ((PrivateMessage)message).senderShowName;
        }
    }
}
