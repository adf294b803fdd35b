/*
 * Stores question rows for the SQLite ORM and turns a question's JSON answer string into an HTML
 * fragment for the explanation view. Answers without alternatives are relabeled through the
 * selection order cached in QuestionManager, so a shuffled choice question shows the labels the
 * player saw. Answers with alternatives are printed as given, one list item per blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite4Unity3d;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using SimpleJSON;

public class Question : ORMModel<Question>
{
	public const string EXPLANATION_Q_TYPE_QUESTION_CHOICE = "choice_question";
	public const string EXPLANATION_Q_TYPE_PDF = "pdf_question";
	public const string EXPLANATION_Q_TYPE_TRUE_FALSE = "true_or_false";
	public const string EXPLANATION_Q_TYPE_FILL_IN = "fill_in_question";
	public const string EXPLANATION_Q_TYPE_SPELLING_BEES = "spelling_bee_question";

	public const string Q_INFO_TABLE_SPELLING_BEES = "spelling_questions";
	public const string Q_INFO_TABLE_QUESTION_BASIC = "question_basics"; // t/f (Basically the same as quesiton_fill_in)
	public const string Q_INFO_TABLE_QUESTION_CHOICE = "question_choice"; // choice_question
	public const string Q_INFO_TABLE_QUESTION_SEQUENCE= "question_sequentials";
	public const string Q_INFO_TABLE_GO= "question_gos";
	public const string ANSWER_TYPE_FILL= "fill";
	public const string ANSWER_TYPE_ALTERNATE_FILL= "alternate_fill";
	public const string ANSWER_TYPE_ALPHABET= "alphabet";
	public const string ANSWER_TYPE_NUMBER= "number";
	public const string ANSWER_TYPE_TRUE_FALSE= "trueFalse";
	public const string ANSWER_TYPE_NONE= "none";
	public enum MEDIA_TYPE {
		PDF = 1,
		AUDIO = 2,
		VIDEO = 3,
		BadImageFormatException = 4,
		TEXT = 5
	};

	public enum QUESTION_TYPE {
		PDF_CHOICE = 1,
		PDF_FILL_IN = 2,
		DYNA_CHOICE = -10000,
		SPELLING_BEES = -10001,
		SEQUENTIAL = -10002,
		TRUE_FALSE = -10003,
		GO = -10004,
		DYNA_FILLIN = -10005,
		GO_CHOICE = -10006,
		READING = -10007,
		CLOZ = -10008,
	}

	public Question ()
	{
	}

	[PrimaryKey]
	public int id {set;get;}
	public string status {set;get;}
	public int course_id {set;get;}
	public int difficulty_id {set;get;}
	public int level {set;get;}
	public int maker_gc_id {set;get;}
	public int media_type {set;get;}
	public int publisher_id {set;get;}
	public int book_volume_id {set;get;}
	public int section_id {set;get;}
	public string serial_number {set;get;}
	/// <summary>
	/// q_info_table_name and q_info_id point to the detail row, for example question_basics plus
	/// that row's id, which is how QuestionBasic looks up its parent.
	/// </summary>
	public string q_info_table_name {set;get;}
	public int q_info_id {set;get;}
	public int ques_topic_id {set;get;}
	public int ques_type_id {set;get;} // no longer usable.
	public int total_count {set;get;}
	public int ans_slot_count {set;get;}
	public float average_square_time {set;get;}
	public float average_time {set;get;}
	[MaxLength(255)]
	public string title {set;get;}
	[MaxLength(255)]
	public string description {set;get;}
	public string answer {set;get;}
	public string answer_type {set;get;}
	/// <summary>
	/// Ignored by the ORM, so it is never stored in the table.
	/// </summary>
	[Ignore]
	public string[] answerStrArray {set;get;}

	public string PdfUrl {set;get;}

	/// <summary>
	/// hasOptionalAnswers picks the format: true expects a JSON array of arrays, false a flat array
	/// of labels.
	/// </summary>
	public static string GetAnswerHtml(String answers, bool hasOptionalAnswers = false) {
		return hasOptionalAnswers ? getAnsHtmlWithOptAns(answers) : getAnsHtmlWithoutOptAns(answers);
	}

	private static string getAnsHtmlWithOptAns(string answers) {
		string ret = string.Empty;
		// Each group's first entry is the main answer and any further entries are alternatives.
		var ansJsonArr = JSON.Parse (answers).AsArray;

		// One group renders as a bare span; two or more become an ordered list with one item per
		// group.
		ret += ansJsonArr.Count <= 1 ? "<span class='answer-text'>" : "<br><div><ol>";

		for (var i = 0; i < ansJsonArr.Count; i++) {
			if (ansJsonArr.Count > 1)
				ret += "<li><span class='answer-text'>";

			// Example: [["a","b"],["c"]] gives two list items, the first holding a followed by b
			// in parentheses, the second holding c.
			var sameAnsArr = ansJsonArr[i].AsArray; 
			for (var j = 0; j < sameAnsArr.Count; j++) {
				if (sameAnsArr.Count > 1 && j == 1)
					ret += " (";

				ret += sameAnsArr[j] + (j != sameAnsArr.Count - 1 ? ", " : string.Empty);

				if (sameAnsArr.Count > 1 && j == sameAnsArr.Count - 1)
					ret += ")";
			}

			if (ansJsonArr.Count > 1)
				ret += "</span></li>";
			else {
				// if only has one answer , doesn't need to use ol
				ret += i != ansJsonArr.Count - 1 ? ", " : string.Empty;
			}
		}

		ret += ansJsonArr.Count <= 1 ? "</span>" : "</ol></div>";

		return ret;
	}

	private static string getAnsHtmlWithoutOptAns(string answers) {
		var ret = "<span class='answer-text'>";
		var ansJsonArr = JSON.Parse (answers).AsArray;

		// The cached order maps shown label to original label, for example {A: C} after a shuffle.
		Dictionary<string, string> order = QuestionManager.Instance.GetCachedOrder ();

		if (order != null) {
			for (int i = 0; i < ansJsonArr.Count; i++) {
				// This is a reverse lookup: an answer stored as C is shown as A, matching the
				// labels from QuestionChoice.GetSelections.
				var kvp = order.FirstOrDefault (c => c.Value == ansJsonArr[i].Value);
				ansJsonArr[i] = kvp.Key;
			}
		}

		// Labels are joined with a comma and a space, for example A, C.
		for (var i = 0; i < ansJsonArr.Count; i++)
			ret += ansJsonArr[i].Value + (i != ansJsonArr.Count - 1 ? ", " : string.Empty);

		ret += "</span>";

		return ret;
	}
}
