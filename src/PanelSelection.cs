/*
 * Single-choice answer panel. InitPanel relabels the tagged buttons for number, alphabet or
 * true/false questions, then binds each visible button to submit its own label as the only answer.
 * Labelling must come first, because binding captures each button's text at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSelection : PanelAnswer
{
    public override void InitPanel(Question question)
    {
        this.adjustSelectionBtns(question.answer_type);
        this.bindSelectionBtnEvents();
    }

    public override bool IsOnResumeShowWebview()
    {
        // The selection panel never holds back the web view on resume.
        return true;
    }

    private void adjustSelectionBtns(string answerType)
    {
        // includeInactive is true so the loops below reach hidden buttons too.
        var selectionBtns = this.getSelectionButtons(true);
        int btnOrder = 0;
        switch (answerType)
        {
            case Question.ANSWER_TYPE_NUMBER:
                btnOrder = 1;
                // Example: four buttons read 1, 2, 3 and 4.
                foreach (Button selectionBtn in selectionBtns)
                {
                    selectionBtn.gameObject.SetActive(true);
                    selectionBtn.GetComponentInChildren<Text>().text = btnOrder.ToString();
                    btnOrder++;
                }
                break;
            case Question.ANSWER_TYPE_ALPHABET:
                btnOrder = 65; // ASCII A
                foreach (Button selectionBtn in selectionBtns)
                {
                    selectionBtn.gameObject.SetActive(true);
                    // Convert.ToChar turns 65, 66 and 67 into A, B and C, so four buttons read A
                    // to D.
                    selectionBtn.GetComponentInChildren<Text>().text = System.Convert.ToChar(btnOrder).ToString();
                    btnOrder++;
                }
                break;
            case Question.ANSWER_TYPE_TRUE_FALSE:
                // Unlike the other cases, this one does not call SetActive(true) on the O and X
                // buttons.
                btnOrder = 1;
                foreach (Button selectionBtn in selectionBtns)
                {
                    // True/false uses only the second and third buttons, shown as O and X; every
                    // other button is hidden. A later number or alphabet question shows them
                    // again.
                    if (btnOrder == 2)
                    {
                        selectionBtn.GetComponentInChildren<Text>().text = "O";
                    }
                    else if (btnOrder == 3)
                    {
                        selectionBtn.GetComponentInChildren<Text>().text = "X";
                    }
                    else
                    {
                        selectionBtn.gameObject.SetActive(false);
                    }
                    btnOrder++;
                }
                break;
        }
    }

    private void bindSelectionBtnEvents()
    {
        // Without includeInactive, the buttons hidden above get no listener.
        var selectionBtns = this.getSelectionButtons();

        foreach (Button selectionBtn in selectionBtns)
        {
            // The label is captured per button, so each listener submits its own label, such as
            // "O" or "B".
            string answerText = selectionBtn.GetComponentInChildren<Text>().text;
            // Removing earlier listeners stops a click from also submitting a previous question's
            // label.
            selectionBtn.onClick.RemoveAllListeners();
            selectionBtn.onClick.AddListener(() =>
            {
                if (this.GetOnSubmitAnswersCallback() != null)
                {
                    this.EmitOnSubmitAnswers(new string[] { answerText });
                }
            });
        }
    }
}
