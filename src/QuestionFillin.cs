/*
 * Holds a fill-in question row. NewFromExplanation reads id, content and explanation from the
 * fill_in_q object and answers from the top level; the ORM ignores answers.
 */
using System;
using SQLite4Unity3d;
using SimpleJSON;

public class QuestionFillin : ORMModel<QuestionFillin> {
	
	public QuestionFillin() {
	}
	[PrimaryKey]
	public int id{set;get;}
	public string content{set;get;}
	public string explanation{set;get;}
	[Ignore]
	public string answers{set;get;}	


	public static QuestionFillin NewFromExplanation(JSONNode jsonData) {
		var theNewOne = new QuestionFillin ();
		theNewOne.id = Convert.ToInt32((string) jsonData ["fill_in_q"]["id"]);
		theNewOne.answers = jsonData ["answers"];
		theNewOne.content = jsonData ["fill_in_q"] ["content"];
		theNewOne.explanation = jsonData ["fill_in_q"] ["explanation"];
		return theNewOne;
	}
}
