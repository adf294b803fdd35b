/*
 * Shows one row in the message list: the title, a timestamp and buttons for unread state and
 * deletion. The owning panel passes in the message and registers its click and before-delete
 * callbacks. Deleting asks for confirmation, calls the before-delete callback and then asks
 * MessageCenter to delete the message.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MessageItem : MonoBehaviour {
    public Text txtTitle;
    public Text txtTimestamp;
    public Button bntMessageItem;
    public Button btnUnread;
    public Button btnDelete;

    public delegate void onMessageItemClicked(Message msg);
    public delegate void beforeMessageItemDelete(Message msg);

    private Message message;
    private onMessageItemClicked onMsgItemClicked;
    private beforeMessageItemDelete beforeMsgItemDelete;


    public void SetMessage(Message msg) {
        message = msg;
        txtTitle.text = message.title;
        if(message is PublicMessage) {
            // Public messages show their release time and all other messages show their creation
            // time, both converted to local time.
            txtTimestamp.text = ((PublicMessage)message).releaseTime.ToLocalTime().ToString();
        }
        else {
            txtTimestamp.text = message.createdAt.ToLocalTime().ToString();
        }

        // mark unread message
        btnDelete.gameObject.SetActive(message.isRead);

        btnUnread.gameObject.SetActive(!message.isRead);
        // Listeners are added each time SetMessage is called on this item.
        addListener();
    }

    public void MarkAsRead() {
        message.isRead = true;
        // Marking a message as read brings back the delete button only for private messages. Other
        // kinds keep it hidden after HideDeleteButton.
        if( message is PrivateMessage) {
            btnDelete.gameObject.SetActive(true);
        }

        btnUnread.gameObject.SetActive(false);
    }

    public void HideDeleteButton() {
        btnDelete.gameObject.SetActive(false);
    }


    public Message GetMessage() { return message; }

    public void setOnMessageItemClickListener(onMessageItemClicked action) {
        onMsgItemClicked = action;
    }

    public void setBeforeMessageItemDeleteListener(beforeMessageItemDelete action) {
        beforeMsgItemDelete = action;
    }

    private void deleteMessage() {
        // The callback runs before the server delete starts, so the owner can update its list
        // while the request is still running.
        if (beforeMsgItemDelete != null) {
            beforeMsgItemDelete(message);
        }
        Singleton<MessageCenter>.Instance.DeleteMessage(message)
            .Then(() => Singleton<ModalFactory>.Instance.HideLoadingModal())
            .Catch(err => Singleton<ModalFactory>.Instance.ShowMessage(err.ToString()));
    }


    private void showDeleteConfirmation() {
        // deleteMessage runs only when the player confirms in the Yes/No dialog.
        Singleton<ModalFactory>.Instance.ShowConfirm(Modal.ConfirmType.YesNo, ScriptLocalization.Get("Global/ConfirmDelete"), deleteMessage);
    }

    private void addListener() {
        bntMessageItem.onClick.AddListener(() => {
            if (onMsgItemClicked != null) {
                onMsgItemClicked.Invoke(message);
            }
        });

        btnDelete.onClick.AddListener(showDeleteConfirmation);

    }
}
