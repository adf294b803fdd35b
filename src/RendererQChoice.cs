/*
 * Renders a QuestionChoice. Each option from GetSelections is rendered with the selection template
 * and spliced into the question template. The explanation and the choice CSS are then added before
 * the base template wraps the result.
 */
using System;
using Valderix;
using System.Linq;

public class RendererQChoice : QuestionRenderer{

	private const string Q_CHOICE_ASSET_ROOT = "questions/questionChoice";
	private const string FILE_NAME_CONTENT_TEMPLATE = "questionTemplate.html"; 
	private const string FILE_NAME_SELECTION_TEMPLATE = "choiceTemplate.html";
	private const string FILE_NAME_CHOICE_CSS = "choice_q.css";

	private const string REPLACE_SELECTIONS = "<!--REPLACE_S-->";
	private const string REPLACE_CHOICE_ORDER = "<!--REPLACE_CO-->";
	private const string REPLACE_CHOICE_CONTENT = "<!--REPLACE_CC-->";
	private const string REPLACE_CORRECT_SELECTION = "<!--CORRECT_ANS_CLASS-->"; 

	private const string CSS_CORRECT_SELECTION = "correct-selection";


	#region tempalte
	/// <summary>
	/// Both templates are set by InitTemplate and stay empty until then.
	/// </summary>
	private static string questionTemplateText = string.Empty;
	private static string selectionTemplateText = string.Empty;

	public static void InitTemplate () {
		var from1 = FileUtil.GetStreamingAssetPath (WEBVIEW_ASSET_ROOT, Q_CHOICE_ASSET_ROOT, FILE_NAME_CONTENT_TEMPLATE);
		var from2 = FileUtil.GetStreamingAssetPath (WEBVIEW_ASSET_ROOT, Q_CHOICE_ASSET_ROOT, FILE_NAME_SELECTION_TEMPLATE);

		questionTemplateText = FileUtil.GetTextFromFile (from1);
		selectionTemplateText = FileUtil.GetTextFromFile (from2);
	}
	#endregion

	#region public static
	public static string GenerateHtml (QuestionChoice q, bool isShowAnswer = false) {

		string tempContentHtml = questionTemplateText.Replace (REPLACE_QUESTION, q.content); 

		string tempSelHtml = string.Empty;
		// GetSelections runs before the explanation is built, so a dynamic question's cached order
		// already exists when its answers are relabeled.
		foreach (var selection in q.GetSelections() ) {
			// An option is passed as correct only when answers are shown and the option is an
			// answer.
			tempSelHtml += getSelectionHtml (selection.position, selection.content, isShowAnswer && selection.is_answer);
		}

		tempContentHtml = tempContentHtml.Replace (REPLACE_SELECTIONS, tempSelHtml);

		if (isShowAnswer)	{
			tempContentHtml = tempContentHtml.Replace (REPLACE_EXPLANATION, GetExplanationHtml (Question.GetAnswerHtml (q.answers, false), q.explanation));
		}

		return GetFinalHtml (tempContentHtml, getCustomCSS());
	}

	private static string getSelectionHtml(string selectionOrder, string selectionHtmlText, bool isAnswer = false) {
		string tempSelHtml = selectionTemplateText.Replace (REPLACE_CHOICE_ORDER, selectionOrder);

		// The correct class also needs isShowCorrectAnswer, so in a non-default mission mode the
		// marker stays and no option is highlighted.
		if (isAnswer && isShowCorrectAnswer() ) {
			tempSelHtml = tempSelHtml.Replace (REPLACE_CORRECT_SELECTION, CSS_CORRECT_SELECTION);
		}

		return tempSelHtml.Replace (REPLACE_CHOICE_CONTENT, selectionHtmlText);
	}

	private static string getCustomCSS() {
		// The CSS is read from streaming assets on every call rather than cached.
		var from = FileUtil.GetStreamingAssetPath (WEBVIEW_ASSET_ROOT, Q_CHOICE_ASSET_ROOT, FILE_NAME_CHOICE_CSS);
		return FileUtil.GetTextFromFile (from);
	}

	#endregion
}
