/*
 * Renders a QuestionFillin as a full page with its own CSS, using the same template substitution
 * as the other renderers.
 */
using System;
using Valderix;
using System.Linq;


public class RendererQFillin : QuestionRenderer {
	
	private const string Q_FILLIN_ASSET_ROOT = "questions/questionFillin";
	private const string FILE_NAME_CONTENT_TEMPLATE = "questionFillinTemplate.html"; 

	private const string FILE_NAME_FILLIN_CSS = "fillin_q.css";

	#region tempalte
	private static string questionTemplateText = string.Empty;

	public static void InitTemplate () {
		var from = FileUtil.GetStreamingAssetPath (WEBVIEW_ASSET_ROOT, Q_FILLIN_ASSET_ROOT, FILE_NAME_CONTENT_TEMPLATE);

		 
		questionTemplateText = FileUtil.GetTextFromFile (from);
	}
	#endregion

	#region public static
	public static string GenerateHtml (QuestionFillin q, bool isShowAnswer = false) {

		string tempContentHtml = questionTemplateText.Replace (REPLACE_QUESTION, q.content); 

		if (isShowAnswer)	{
			// Passes true for optional answers, so answers must be an array of groups, and each
			// blank shows its alternatives in parentheses. The cached choice order is not used.
			tempContentHtml = tempContentHtml.Replace (REPLACE_EXPLANATION, GetExplanationHtml (Question.GetAnswerHtml (q.answers, true), q.explanation));
		}

		return GetFinalHtml (tempContentHtml, getCustomCSS());
	}


	/// <summary>
	/// Read from streaming assets on every call.
	/// </summary>
	private static string getCustomCSS() {
		var from = FileUtil.GetStreamingAssetPath (WEBVIEW_ASSET_ROOT, Q_FILLIN_ASSET_ROOT, FILE_NAME_FILLIN_CSS);
		return FileUtil.GetTextFromFile (from);
	}

	#endregion
}
