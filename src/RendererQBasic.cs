/*
 * Renders a QuestionBasic as a full HTML page. The question content goes into its template, the
 * explanation is added when requested, and the result is placed in the base template.
 */
using System;
using Valderix;
using System.Linq;

public class RendererQBasic : QuestionRenderer {

	private const string Q_BASIC_ASSET_ROOT = "questions/questionBasic";
	private const string Q_BASIC_TEMPLATE_HTML = "questionBasicTemplate.html"; 

	private const string BASIC_CSS = "basic_q.css";

	#region tempalte
	private static string _questionTemplateText = string.Empty;

	public static void InitTemplate () {
		var from = FileUtil.GetStreamingAssetPath (WEBVIEW_ASSET_ROOT, Q_BASIC_ASSET_ROOT, Q_BASIC_TEMPLATE_HTML);

		_questionTemplateText = FileUtil.GetTextFromFile (from);
	}
	#endregion

	#region public static
	/// <summary>
	/// Without isShowAnswer, the explanation marker stays as an HTML comment. Answers use the flat
	/// format, so their labels pass through the cached order.
	/// </summary>
	public static string GenerateHtml (QuestionBasic q, bool isShowAnswer = false) {
		
		string tempContentHtml = _questionTemplateText.Replace (REPLACE_QUESTION, q.content);

		if (isShowAnswer) {
			tempContentHtml = tempContentHtml.Replace (REPLACE_EXPLANATION, GetExplanationHtml (Question.GetAnswerHtml (q.answers, false), q.explanation));

		}

		return GetFinalHtml (tempContentHtml);
	}
	#endregion
}
