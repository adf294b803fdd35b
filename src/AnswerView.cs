/*
 * Shows the one answer panel that fits a question's answer type and keeps a reference to it.
 * InitAnswerPanel hides both panels, then activates, initializes and wires the matching one;
 * IsOnResumeShowWebview later asks that remembered panel whether the web view should come back.
 */
using UnityEngine;

public class AnswerView : MonoBehaviour
{
    public PanelSelection panelSelection;
    public PanelDynaFillin panelDynaFillin;

    /// <summary>
    /// Set only by InitAnswerPanel; while it is null, IsOnResumeShowWebview answers true.
    /// </summary>
    private PanelAnswer _currentAnswerPanel;

    public void InitAnswerPanel(Question question, PanelAnswer.OnSubmitAnswers onSubmitAnswersCallback = null)
    {
        // Hiding both panels first means only the matching panel is visible after the switch.
        disableAnswerPanels();
        switch (question.answer_type)
        {
            // Number, alphabet and true/false questions all share the selection panel, which
            // relabels its buttons for each type.
            case Question.ANSWER_TYPE_NUMBER:
            case Question.ANSWER_TYPE_ALPHABET:
            case Question.ANSWER_TYPE_TRUE_FALSE:
                if (this.panelSelection != null)
                {
                    this.panelSelection.gameObject.SetActive(true);
                    this.panelSelection.InitPanel(question);
                    // With a null callback the panel keeps whatever submit handler it already had.
                    if (onSubmitAnswersCallback != null)
                    {
                        this.panelSelection.SetOnSubmitAnswersEvent(onSubmitAnswersCallback);
                    }
                    _currentAnswerPanel = this.panelSelection;
                }
                break;
            case Question.ANSWER_TYPE_ALTERNATE_FILL:
                if (this.panelDynaFillin != null)
                {
                    this.panelDynaFillin.gameObject.SetActive(true);
                    this.panelDynaFillin.InitPanel(question);
                    if (onSubmitAnswersCallback != null)
                    {
                        this.panelDynaFillin.SetOnSubmitAnswersEvent(onSubmitAnswersCallback);
                    }
                    _currentAnswerPanel = this.panelDynaFillin;
                }
                break;
        }
    }

    public bool IsOnResumeShowWebview()
    {
        return (_currentAnswerPanel == null || _currentAnswerPanel.IsOnResumeShowWebview());
    }

    private void disableAnswerPanels()
    {
        if (this.panelSelection != null)
        {
            this.panelSelection.gameObject.SetActive(false);
        }

        if (this.panelDynaFillin != null)
        {
            this.panelDynaFillin.gameObject.SetActive(false);
        }
    }
}
