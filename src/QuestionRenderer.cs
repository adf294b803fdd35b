/*
 * Shared base for the question renderers. It loads an HTML skeleton from streaming assets into a
 * static field, and each subclass fills in the question body and calls GetFinalHtml to insert it
 * into that skeleton. InitAllQuestionTemplates must run before any GenerateHtml, since it loads
 * the base template and the three subclass templates. Placeholders are comment markers replaced by
 * plain string substitution.
 */
using System;
using UnityEngine;
using System.Linq;

public abstract class QuestionRenderer
{
	public const string TEMP_FILE_QUESTION_HTML = "question.html";
	public const string TEMP_FILE_EXPLANATION_HTML = "explanation.html";

	private const string LIB_JQUERY = "jquery-2.1.4.min.js";
	private const string BASE_TEMPLATE_HTML = "baseTemplate.html";
	private const string BASE_CSS = "base_style.css";
	private const string BASE_JS = "base_script.js";

	protected const string WEBVIEW_ASSET_ROOT = "webview";
	protected const string LIBS_ROOT = "libs";
	protected const string QUESTION_ASSET_ROOT = "questions";

	protected const string REPLACE_QUESTION = "<!--REPLACE_Q-->";
	protected const string REPLACE_EXPLANATION = "<!--REPLACE_EXPLANATION-->";

	protected const string YIELD_BODY = "<!--YIELD_BODY-->";
	protected const string YIELD_JS = "/*--YIELD_JS*/";
	protected const string YIELD_CSS = "//YIELD_CSS";

	/// <summary>
	/// Empty until InitAllQuestionTemplates runs, and GetFinalHtml on an empty template returns an
	/// empty string.
	/// </summary>
	protected static string _baseTemplateText = string.Empty;

	protected QuestionRenderer() {
	}

	/*
	 * This should call once while the aplication was start up.
	 * Need to have a check-point every app launch or version update.
	 * To uptade the assets in the package. 
	 **/ 
	public static void InitAllQuestionTemplates() {
		// Removes generated and copied files from persistent storage before the templates are
		// reloaded. BASE_CSS and BASE_JS are also files that PrepareWebAssets copies there, so
		// running this afterwards removes those copies.
		Valderix.FileUtil.DeletePersistentFile (TEMP_FILE_QUESTION_HTML);
		Valderix.FileUtil.DeletePersistentFile (TEMP_FILE_EXPLANATION_HTML);
		Valderix.FileUtil.DeletePersistentFile ("sample.html");
		Valderix.FileUtil.DeletePersistentFile ("script.js");
		Valderix.FileUtil.DeletePersistentFile ("style.css");
		Valderix.FileUtil.DeletePersistentFile (BASE_TEMPLATE_HTML);
		Valderix.FileUtil.DeletePersistentFile (BASE_CSS);
		Valderix.FileUtil.DeletePersistentFile (BASE_JS);

		var from = Valderix.FileUtil.GetStreamingAssetPath(WEBVIEW_ASSET_ROOT, QUESTION_ASSET_ROOT, BASE_TEMPLATE_HTML); 

		_baseTemplateText = Valderix.FileUtil.GetTextFromFile(from); 

		RendererQChoice.InitTemplate ();

		RendererQBasic.InitTemplate ();

		RendererQFillin.InitTemplate ();
	}

	protected static string GetFinalHtml(string questionHtml, string customCSS = "") {
		// Every YIELD_BODY marker in the base template receives the question HTML.
		string tempFinal = _baseTemplateText.Replace (YIELD_BODY, questionHtml);
		// An empty customCSS leaves the YIELD_CSS marker untouched.
		if (customCSS != string.Empty)
			tempFinal = tempFinal.Replace (YIELD_CSS, customCSS);

		return tempFinal;
	}

	protected static string GetExplanationHtml(string answer, string explanation) {
		string ret = "<h3 class='explanation-text'>" + I2.Loc.ScriptLocalization.Get ("Question/Explanation") + ":</h3><br>"; 
		// The heading and explanation are always included; the correct-answer line is added only
		// when isShowCorrectAnswer allows it.
		if (isShowCorrectAnswer ()) {
			ret += I2.Loc.ScriptLocalization.Get ("Question/CorrectAnswer") + ": " + answer + "<br>";
		}
		ret += explanation;

		return ret;
	}

	protected static bool isShowCorrectAnswer() {
		// True when no mission is ongoing or the ongoing mission is in default mode; any other
		// mode, such as study or quiz, hides the answers.
		return (!MissionCenter.Instance.HasOngoingMission () || MissionCenter.Instance.CurrentMissionMode() == Mission.MODE_DEFAULT); 
	}

	//only need to call first time when application first launch.
	public static void PrepareWebAssets(){
		// copy jq and css , js from assets
		var from = Valderix.FileUtil.GetStreamingAssetPath(WEBVIEW_ASSET_ROOT, LIBS_ROOT, LIB_JQUERY);
		// CopyIfNewer copies jQuery, the base CSS and the base JS from the packaged streaming
		// assets to the persistent data path.
		var to = Valderix.FileUtil.GetPersistentDataPath(LIB_JQUERY); 
		Valderix.FileUtil.CopyIfNewer (from, to);

		var cssFrom = Valderix.FileUtil.GetStreamingAssetPath(WEBVIEW_ASSET_ROOT, QUESTION_ASSET_ROOT, BASE_CSS);
		var cssTo = Valderix.FileUtil.GetPersistentDataPath(BASE_CSS);
		Valderix.FileUtil.CopyIfNewer (cssFrom, cssTo);

		var jsFrom = Valderix.FileUtil.GetStreamingAssetPath(WEBVIEW_ASSET_ROOT, QUESTION_ASSET_ROOT, BASE_JS);
		var jsTo = Valderix.FileUtil.GetPersistentDataPath(BASE_JS);
		Valderix.FileUtil.CopyIfNewer (jsFrom, jsTo);
	}
}
