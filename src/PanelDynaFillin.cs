/*
 * Fill-in answer panel with numbered slots, where each slot is opened in a FillinModal to type one
 * answer. A slot click hides the web view and read panel, plays the button animation, then opens
 * the modal prefilled with that slot's stored text. Confirming stores the text and checks the
 * button, and both confirm and cancel restore the read panel and web view. Once every slot is
 * checked the swipe page moves to page 1, and Submit sends all slot texts in the map's enumeration
 * order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelDynaFillin : PanelAnswer
{
    /// <summary>
    /// Names for the isEnable argument of setAnswerBtn.
    /// </summary>
    private const bool BUTTON_ENABLE = true;
    private const bool BUTTON_DISABLE = false;

    private class AnswerState
    {
        public Button answerButton;
        public string answerText;
    }
    /// <summary>
    /// Keyed by the slot's label ("1", "2", and so on). adjustAnswerBtns empties it for each
    /// question, so isAllAnswered and getAllAnsTexts read only the current question's slots.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, AnswerState> _answerStateMap = new System.Collections.Generic.Dictionary<string, AnswerState>();

    public GameObject panelRead;
    public FillinModal fillInModal;
    public SwipePage swipePage;
    public Button btnSubmit;
    public Button btnRightArrow;
    public Button btnLeftArrow;

    /// <summary>
    /// Each call replaces the panel's own Submit and arrow listeners, so a click acts once.
    /// </summary>
    public override void InitPanel(Question question)
    {
        this.adjustAnswerBtns(question.ans_slot_count);
        this.addBtnListeners();
    }

    public override bool IsOnResumeShowWebview()
    {
        return (fillInModal == null || !fillInModal.gameObject.activeSelf);
    }

    private void adjustAnswerBtns(int answerSlotCount)
    {
        // Clears the old state before the slots are relabelled, while the buttons still belong to
        // the previous question; the slots of this question are then added afresh.
        this.resetAnswers();
        this._answerStateMap.Clear();
        // Only active buttons are counted, so hidden tagged buttons never become slots.
        var ansBtns = this.getSelectionButtons();
        int ansOrder = 1;
        foreach (var ansBtn in ansBtns)
        {
            // Example: 3 slots and 5 buttons label the first three "1" to "3" and enable them; the
            // last two are disabled, have their text hidden and stay out of the map.
            if (ansOrder <= answerSlotCount)
            {
                this.setAnswerBtn(ansBtn, BUTTON_ENABLE);
                this.addAnswerBtn(ansBtn, ansOrder);
            }
            else
            {
                this.setAnswerBtn(ansBtn, BUTTON_DISABLE);
            }

            ansOrder++;
        }
    }

    private void setAnswerBtn(Button btn, bool isEnable)
    {
        if (btn == null)
        {
            return;
        }

        // A disabled slot keeps its old label text but does not show it.
        btn.interactable = isEnable;
        Text btnText = btn.GetComponentInChildren<Text>();
        if (btnText != null)
        {
            btnText.enabled = isEnable;
        }
    }

    private AnswerState getAnswerState(string ansBtnText)
    {
        AnswerState ansState;
        // Returns null when no slot has this label.
        this._answerStateMap.TryGetValue(ansBtnText, out ansState);

        return ansState;
    }

    private void addAnswerBtn(Button btn, int order)
    {
        // The visible label is the map key, and onBtnAnsClicked reads it back to find the slot.
        string ansBtnText = order.ToString();
        Text btnText = btn.GetComponentInChildren<Text>();
        btnText.text = ansBtnText;

        AnswerState ansState = this.getAnswerState(ansBtnText);
        if (ansState == null)
        {
            ansState = new AnswerState();
            this._answerStateMap.Add(ansBtnText, ansState);
        }
        ansState.answerButton = btn;
        // Each question starts every slot with an empty answer.
        ansState.answerText = string.Empty;

        this.bindAnsBtnEvent(btn);
    }

    /// <summary>
    /// Every answer button must be a CheckButton, or the cast throws; with no slots, All returns
    /// true.
    /// </summary>
    private bool isAllAnswered()
    {
        return this._answerStateMap.All((p) =>
        {
            CheckButton checkBtn = (CheckButton)p.Value.answerButton;
            return checkBtn.isChecked;
        });
    }

    private void checkAllAnswered()
    {
        if (swipePage == null)
        {
            return;
        }

        // Confirm and cancel both call this, so reopening and cancelling a slot in a fully
        // answered set also turns the page.
        if (this.isAllAnswered())
        {
            Singleton<TimerUtil>.Instance.WaitFor(0.5f).Then(() =>
            {
                swipePage.MovetoPage(1);
            });
        }
    }

    /// <summary>
    /// Includes empty strings for unanswered slots, and Submit does not require every slot to be
    /// filled.
    /// </summary>
    private string[] getAllAnsTexts()
    {
        return this._answerStateMap.Select((p) =>
        {
            return p.Value.answerText;
        }).ToArray();

    }

    private void resetAnswers()
    {
        foreach (var key_answerState in this._answerStateMap)
        {
            AnswerState answerState = key_answerState.Value;

            CheckButton checkBtn = (CheckButton)answerState.answerButton;
            checkBtn.Uncheck();
            answerState.answerText = string.Empty;
        }
    }

    private void bindAnsBtnEvent(Button btn)
    {
        // Clears the previous question's listener so one click opens one modal.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => { this.onBtnAnsClicked(btn); });
    }

    private void addBtnListeners()
    {
        if (this.btnSubmit != null)
        {
            this.btnSubmit.onClick.RemoveListener(onBtnSubmitClicked);
            this.btnSubmit.onClick.AddListener(onBtnSubmitClicked);
        }
        if (this.btnRightArrow != null)
        {
            this.btnRightArrow.onClick.RemoveListener(onRightArrowClicked);
            this.btnRightArrow.onClick.AddListener(onRightArrowClicked);
        }
        if (this.btnLeftArrow != null)
        {
            this.btnLeftArrow.onClick.RemoveListener(onLeftArrowClicked);
            this.btnLeftArrow.onClick.AddListener(onLeftArrowClicked);
        }
    }

    private void onBtnAnsClicked(Button btn)
    {
        // The slot is found by the label text read at click time.
        string ansBtnText = btn.GetComponentInChildren<Text>().text;
        AnswerState ansState = getAnswerState(ansBtnText);

        // The web view stays hidden until the modal's confirm or cancel brings it back, which
        // happens only when panelRead is set; IsOnResumeShowWebview answers false while the modal
        // is active.
        Singleton<WebViewManager>.Instance.HideWebView();
        var onConfirmCallback = new FillinModal.OnConfirm(delegate (string inputText)
        {
            if (panelRead != null)
            {
                panelRead.SetActive(true);
                Singleton<WebViewManager>.Instance.ShowWebView();
            }

            if (ansState != null)
            {
                CheckButton checkBtn = (CheckButton)ansState.answerButton;
                checkBtn.Check();
                // The typed text replaces the slot's answer even if it is empty, and the button is
                // checked either way.
                ansState.answerText = inputText;
                this.checkAllAnswered();
            }
        });

        var onCancelCallback = new FillinModal.OnCancel(delegate ()
        {
            if (panelRead != null)
            {
                panelRead.SetActive(true);
                Singleton<WebViewManager>.Instance.ShowWebView();
            }
            // Cancel leaves the slot's text and check state unchanged.
            this.checkAllAnswered();
        });

        var clickedBtn = (CheckButton)btn;
        clickedBtn.PlayOnClickAnimation().Then(()=>{
            if (fillInModal != null)
            {
                if (panelRead != null)
                {
                    panelRead.SetActive(false);
                }
                // Reopening an answered slot shows its stored text for editing.
                var ansText = (ansState != null) ? ansState.answerText : string.Empty;
                Singleton<TimerUtil>.Instance.WaitFor(0.2f).Then(()=>{
                    // The slot label becomes the modal title, and these callbacks replace the
                    // modal's previous ones.
                    fillInModal.OpenModal(ansBtnText, ansText, onConfirmCallback, onCancelCallback);
                });
            }
        });
    }

    private void onBtnSubmitClicked()
    {
        // Without a handler, Submit does nothing.
        if (this.GetOnSubmitAnswersCallback() != null)
        {
            this.EmitOnSubmitAnswers(this.getAllAnsTexts());
        }
    }

    private void onRightArrowClicked()
    {
        if (this.swipePage != null)
        {
            // The arrow buttons page the swipe page directly, whatever the answered state.
            this.swipePage.MoveToNext();
        }
    }

    private void onLeftArrowClicked()
    {
        if (this.swipePage != null)
        {
            this.swipePage.MoveToPrevious();
        }
    }
}
