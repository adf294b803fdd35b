/*
 * Drives one modal panel that can act as a tip, confirm, error, timed message or loading screen.
 * Every message path first goes through PrepareForShow, which makes the text and buttons visible,
 * removes all earlier button listeners and sets the text; the caller then adds its own listeners.
 * Every close goes through the delayed CloseModal. ShowMessage chains RSG promises: the panel
 * fades in only when nothing is queued, each message stays queued for messageShowSecond seconds,
 * and the panel fades out when the queue empties. The loading-progress variant resets the
 * LoadingProgress on the same GameObject to an empty 0 to 100 range on both show and hide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using RSG;

public class Modal : MonoBehaviour
{
    private const float DEFAULT_MIN_PROGRESS = 0f;
    private const float DEFAULT_MAX_PROGRESS = 100.0f;

    public enum ConfirmType
    {
        TrueFalse,
        YesNo
    }

    public Text _message;
    public Button _btnPositive;
    public Button _btnNegtive;
    public GameObject modalPanelObject;
    public int messageShowSecond = 3;

    /// <summary>
    /// Tracks how many timed messages are still on screen. Only its Count is read; the queued
    /// strings are never inspected.
    /// </summary>
    private Queue<string> _messageQueue = new Queue<string>();

    /// <summary>
    /// Shared between SetAllChildrenVisible, which clears it, and the delayed callback in
    /// CloseModal, which checks it.
    /// </summary>
    private bool _isClosing;

    void Start ()
    {
    }

    public Text GetTextMessage()
    {
        return _message;
    }

    public void ShowTip(string message, UnityAction action = null)
    {
        PrepareForShow(message);
        if (action != null)
        {
            _btnPositive.onClick.AddListener(action);
        }
        // Added after the caller's action, so that action runs before the close is scheduled.
        _btnPositive.onClick.AddListener(CloseModal);
    }		

    public void ShowMessage(string message)
    {
        PrepareForShow(message);

        // Two calls 1 s apart with messageShowSecond 3: the first fades in and enqueues at 0.5 s.
        // The second sees Count 1, skips the fade and enqueues at 1 s. At 3.5 s the first dequeue
        // leaves Count 1, so nothing closes; at 4 s Count reaches 0 and the fade-out and close
        // run. The second call's text replaces the first at once.
        Promise.Resolved()
            .Then(() =>  { 
                return _messageQueue.Count != 0 ? 
                Promise.Resolved() : 
                modalFadeIn(0.5f);          
            })
            .Then(() => {
                _messageQueue.Enqueue(message);
                return Singleton<TimerUtil>.Instance.WaitFor(messageShowSecond); 
            })
            .Then(() => { 
                _messageQueue.Dequeue();

                if (_messageQueue.Count == 0) 
                {
                    return modalFadeOut(0.5f)
                	    .Then(() => {
						    CloseModal();
					    });
                } 

                return Promise.Resolved();
            });			
    }

    IPromise modalFadeIn(float fadeInTime)
    {       
        return Singleton<AnimationUtil>.Instance.AnimateChange(0, 1, fadeInTime, setModalTransparency);
    }

    IPromise modalFadeOut(float fadeOutTime)
    {
        return Singleton<AnimationUtil>.Instance.AnimateChange(1, 0, fadeOutTime, setModalTransparency);
    }

    private void setModalTransparency(float transparency)
    {
        if (_message != null)
        {
            var color = _message.color;
            color.a = transparency;
            _message.color = color;
        }

        if (modalPanelObject != null)
        {
            // Fades the panel's first child, so that child must carry an Image component.
            var image = modalPanelObject.transform.GetChild(0).GetComponent<Image>();
            var color = image.color;
            color.a = transparency;
            image.color = color;
        }
    }


    public void ShowConfirm(ConfirmType type, string message, UnityAction positiveAction, UnityAction negtiveAction)
    {
        PrepareForShow(message);
        if (positiveAction != null)
        {
            _btnPositive.onClick.AddListener(positiveAction);
        }
        if (negtiveAction != null)
        {
            _btnNegtive.onClick.AddListener(negtiveAction);
        }
        _btnPositive.onClick.AddListener(CloseModal);

        if(_btnNegtive != null)
        {
            _btnNegtive.onClick.AddListener(CloseModal);
        }
    }
		
	public void ShowError(string message, UnityAction retryAction)
    {
        PrepareForShow(message);

        // The negative button always quits through GameController.ForceQuitGame. The positive
        // button runs the retry and then closes.
        _btnNegtive.onClick.AddListener(GameController.ForceQuitGame);
        if (retryAction != null)
        {
            _btnPositive.onClick.AddListener(() => retryAction());
        }
        _btnPositive.onClick.AddListener(CloseModal);

        if(_btnNegtive != null)
        {
            _btnNegtive.onClick.AddListener(CloseModal);
        }
    }

	public void ShowLoadingModal(ModalFactory.HasBackground hasbackground = ModalFactory.HasBackground.Yes)
	{
		if (hasbackground == ModalFactory.HasBackground.Yes) {
            // Color takes 0 to 1 floats, so 255 alpha renders as fully opaque black. The other
            // branch gives a fully transparent background.
            this.transform.FindChild("ModalBackground").GetComponent<Image>().color = new Color(0, 0, 0, 255);
		} else {
            this.transform.FindChild("ModalBackground").GetComponent<Image>().color = new Color(255, 255, 255, 0);
		}

        
		SetAllChildrenVisible ();
	}
		
	public void HideLoadingModal()
	{
		CloseModal ();
	}

	/// <summary>
	/// Returns the LoadingProgress on this GameObject, already reset, for the caller to drive.
	/// </summary>
	public LoadingProgress ShowLoadingProgressModal()
	{
		SetAllChildrenVisible ();
        this.resetLoadingProgressModal();
        return GetComponent<LoadingProgress>();
	}

	public void HideLoadingProgressModal()
	{        
        this.resetLoadingProgressModal();
		CloseModal ();
	}

    private void resetLoadingProgressModal()
    {
        var progressModal = GetComponent<LoadingProgress>();
        progressModal.SetLoadingText(string.Empty);
        progressModal.InitProgress(DEFAULT_MIN_PROGRESS, DEFAULT_MAX_PROGRESS, string.Empty);
    }
	
	public void Show()
	{
		SetAllChildrenVisible ();
	}

	public void Close()
	{
		CloseModal ();
	}

    private void PrepareForShow(string message)
    {
        SetAllChildrenVisible();
        if(_btnPositive != null)
        {
          _btnPositive.onClick.RemoveAllListeners();
        }
        if (_btnNegtive != null)
        {
            _btnNegtive.onClick.RemoveAllListeners();
        }
        // When the text sits inside a ScrollRect, its bottom offset is matched to the ScrollRect's
        // bottom offset before the new text is set.
        ScrollRect scrollRect = _message.GetComponentInParent<ScrollRect>();

        //for message lay out
        if (scrollRect != null)
        {
            _message.rectTransform.offsetMin = new Vector2(_message.rectTransform.offsetMin.x, ((RectTransform)scrollRect.transform).offsetMin.y);
        }

        _message.text = message;

        // The resize runs 0.1 s later instead of immediately after the text is assigned.
        Singleton<TimerUtil>.Instance.WaitFor(0.1f).Then(() => {
           forceScrollViewToTop();
        });
    }


    private void forceScrollViewToTop()
    {
        // Sets the bottom offset to minus preferredHeight and the top offset to 0. For example,
        // preferredHeight 400 gives offsets -400 and 0.
        _message.GetComponent<RectTransform>().offsetMin = new Vector2(_message.GetComponent<RectTransform>().offsetMin.x, -_message.preferredHeight);
        _message.GetComponent<RectTransform>().offsetMax = new Vector2(_message.GetComponent<RectTransform>().offsetMax.x, 0);
    }

    private void SetAllChildrenVisible()
    {
        if (_message != null)
        {
            _message.gameObject.SetActive(true);
        }
        if (_btnPositive != null)
        {
            _btnPositive.gameObject.SetActive(true);
        }
        if (_btnNegtive != null)
        {
            _btnNegtive.gameObject.SetActive(true);
        }
        // Unlike the other fields, modalPanelObject has no null check, so every show path requires
        // it to be assigned.
        modalPanelObject.SetActive(true);
        _isClosing = false;
    }

    /// <summary>
    /// Deactivation is delayed 0.1 s; a show call within that window cancels it.
    /// </summary>
    private void CloseModal()
    {
        _isClosing = true;
        Singleton<TimerUtil>.Instance.WaitFor(0.1f).Then(() => {
            if (_isClosing) modalPanelObject.SetActive(false);
        } );

    }

}
