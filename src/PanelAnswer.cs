/*
 * Common base for the selection and fill-in answer panels. Subclasses label and bind the tagged
 * buttons found by getSelectionButtons, and they report answers through the single-handler submit
 * event.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for answer panels. Only buttons tagged AnswerButton under selections count as answer slots;
/// hidden ones only when includeInactive is set.
/// </summary>
public abstract class PanelAnswer : MonoBehaviour
{
    /// <summary>
    /// Receives the panel's answers as strings, one per slot or a single chosen label.
    /// </summary>
    public delegate void OnSubmitAnswers(string[] answers);

    public GameObject selections;

    /// <summary>
    /// Returns null, not an empty array, when selections is unset.
    /// </summary>
    protected UnityEngine.UI.Button[] getSelectionButtons(bool includeInactive = false)
    {
        if (selections != null)
        {
			return selections.GetComponentsInChildren<UnityEngine.UI.Button>(includeInactive).Where((UnityEngine.UI.Button btn) => btn.gameObject.CompareTag("AnswerButton")).ToArray();
        }

        return null;
    }

    public abstract void InitPanel(Question question);
    public abstract bool IsOnResumeShowWebview();

    public event OnSubmitAnswers onSubmitAnswersCallback;

    public void EmitOnSubmitAnswers(string[] answers)
    {
        this.onSubmitAnswersCallback(answers);
    }

    public OnSubmitAnswers GetOnSubmitAnswersCallback()
    {
        return this.onSubmitAnswersCallback;
    }

    /// <summary>
    /// Replaces any earlier handler, so only the last one set receives answers.
    /// </summary>
    public void SetOnSubmitAnswersEvent(OnSubmitAnswers onSubmitAnswersEvent)
    {
        this.onSubmitAnswersCallback = null;
        this.onSubmitAnswersCallback += onSubmitAnswersEvent;
    }
}
