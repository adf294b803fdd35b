/*
 * Runs a slide-down panel that lists public, group or private messages from MessageCenter. Each
 * toggle refills the list view with one kind of message, and the list view calls onMessageAdded
 * for every row it builds. Clicking a row opens ModalMessageDetail and marks the row as read.
 * Deleting from a row or from the detail modal first calls beforeMessageDelete, which removes a
 * private message from MessageCenter's list and rebuilds the private list. The flag isLoaded is
 * true only between a finished refresh and the next slide-in or slide-out.
 */
using UnityEngine;
using RSG;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.UI.Extensions;
using System;

public class MessagePanel : SlideDownPanel {
    private string msgItemPrefabPath = "Prefabs/Map/Messages/" + "ItemMessage";
    public Toggle togglePublicMsg;
    public Toggle toggleGroupMsg;
    public Toggle togglePrivateMsg;
    public ModalMessageDetail modalMsgDetail;

    private bool isLoaded = false;
    private MessageItem currentMessageItem;

    public  ListViewVertical listView;

    public bool IsLoaded() {
        return isLoaded;
    }

    void Start() {
        // The base init must run before the toggle listeners and the detail modal's delete hook
        // are set up.
        base.init();
        addToggleListener();
        modalMsgDetail.SetBeforeDeleteListener(beforeMessageDelete);
    }

    private void addToggleListener() {
        togglePublicMsg.onValueChanged.AddListener(onTogglePublic);

        toggleGroupMsg.onValueChanged.AddListener(onToggleGroup);

        togglePrivateMsg.onValueChanged.AddListener(onTogglePrivate);
    }

    private void onTogglePublic(bool isOn) {
        // Toggles report both on and off changes. Only the toggle that turns on rebuilds the list,
        // so switching tabs rebuilds once and not twice.
        if (isOn) {
            showPublicMessage();
        }
    }

    private void onToggleGroup(bool isOn) {
        if (isOn) {
            showGroupMessage();
        }
    }

    private void onTogglePrivate(bool isOn) {
        if (isOn) {
            showPrivateMessage();
        }
    }

    private void showPublicMessage() {
        // Each show method clears the list first, so switching kinds replaces the rows and does
        // not add to them.
        listView.ClearList();
        foreach(PublicMessage publicMsg in Singleton<MessageCenter>.Instance.GetPublicMessages()) {
            listView.AddToList(msgItemPrefabPath, publicMsg);
        }
    }

    private void showPrivateMessage() {
        listView.ClearList();
        foreach (PrivateMessage privateMsg in Singleton<MessageCenter>.Instance.GetPrivateMessages()) {
            listView.AddToList(msgItemPrefabPath, privateMsg);
        }
    }

    private void showGroupMessage() {
        listView.ClearList();
        foreach (GroupMessage GroupMsg in Singleton<MessageCenter>.Instance.GetGroupMessages()) {
            listView.AddToList(msgItemPrefabPath, GroupMsg);
        }
    }

    /// <summary>
    /// Called by the list view for each added row, with the message as data. It binds the row and
    /// sets its callbacks.
    /// </summary>
    private void onMessageAdded(GameObject obj, System.Object data, int order) {
        MessageItem mis = obj.GetComponent<MessageItem>();
        mis.SetMessage((Message)data);
        mis.setOnMessageItemClickListener(onMessageItemClick);
        mis.setBeforeMessageItemDeleteListener(beforeMessageDelete);

        // Only private messages can be deleted. Public and group rows always lose the delete
        // button, even when they are read.
        if(!(data is PrivateMessage)) {
            mis.HideDeleteButton();
        }
    }

    private void beforeMessageDelete(Message msg) {
        refreshListAfterDeleteItem(msg);
    }

    private void refreshListAfterDeleteItem(Message msg) {
        // Only private deletes change the list here. The loop stops at the first matching id
        // because the list is changed inside it. After that the private tab is rebuilt, even if
        // another tab is showing.
        if (msg is PrivateMessage) {
            foreach (var privateMsg in Singleton<MessageCenter>.Instance.GetPrivateMessages()) {
                if(privateMsg.id == msg.id) {
                    Singleton<MessageCenter>.Instance.GetPrivateMessages().Remove((PrivateMessage)msg);
                    break;
                }
            }
            showPrivateMessage();
        }
    }

    private void onMessageItemClick(Message msg) {
        modalMsgDetail.SetMessage(msg);
        modalMsgDetail.Show();

        MessageItem mis = findMessageItem(msg);
        // The row is looked up among the current children of the list view. If the row is not
        // found, or the message was already read, nothing is marked.
        if(mis != null && !msg.isRead) {
            mis.MarkAsRead();
        }
    }

    private MessageItem findMessageItem(Message msg) {
        foreach(var mis in listView.GetComponentsInChildren<MessageItem>()) {
            // A row matches only when the id, title and content all agree with the clicked
            // message.
            if(mis.GetMessage().id == msg.id
                && mis.GetMessage().title == msg.title
                && mis.GetMessage().content == msg.content) {
                return mis;
            }
        }
        return null;
    }


    protected override void beforePanelSlidedIn() {
        // Rows are cleared before the slide-in animation, so old rows never show while the panel
        // moves.
        listView.ClearList();
    }

    protected override void onPanelSlidedIn() {
        isLoaded = false;
        initListView();
        refreshMessage();
    }

    private void initListView() {
        listView.InitProperties();
        listView.ClearList();
        // Top and bottom padding are 2% of the screen height, so a 1080-pixel screen gets 21.6
        // pixels of padding.
        listView.SetPaddingTop(Screen.height * 0.02f);
        listView.SetPaddingBottom(Screen.height * 0.02f);
        listView.SetOnAddedEvent(new ListView.OnItemAdded(onMessageAdded));
    }

    protected override void onPanelSlidedOut() {
        isLoaded = false;
        // Leaving the panel updates MessageCenter's local last-check time, passing an empty
        // string.
        Singleton<MessageCenter>.Instance.UpdateLastChkTimeLocal(string.Empty);
        listView.ClearList();
    }

    private void refreshMessage() {
        // Setting the public toggle on fires onTogglePublic only if the toggle was off. In either
        // case the public list is built again below.
        togglePublicMsg.isOn = true;
        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes);
        // The continuation on an already resolved promise sets isLoaded, rebuilds the public list
        // and hides the loading modal.
        Promise.Resolved().Then(() => {
            isLoaded = true;
            showPublicMessage();
            Singleton<ModalFactory>.Instance.HideLoadingModal();
        });
    }

}
