/*
 * Holds a true/false or basic question detail row and links it back to its parent Question row.
 * NewFromExplanation builds an instance from explanation JSON without touching the database.
 */
using System;
using SQLite4Unity3d;
using SimpleJSON;
using System.Linq.Expressions;

public class QuestionBasic: ORMModel<QuestionBasic> {

	public QuestionBasic() {
	}
	[PrimaryKey]
	public int id{set;get;}
	[MaxLength(255)]
	public string content{set;get;}
	[MaxLength(255)]
	public string explanation{set;get;}
	[Ignore]
	public string answers{set;get;}	

	public Question GetBelongsToQuestion() {
		// Builds q => q.q_info_table_name == question_basics && q.q_info_id == this.id by
		// reflection on the property getters, then passes it to Question.Find.
		var param = Expression.Parameter(typeof(Question), "q");
		BinaryExpression getFirst = Expression.AndAlso(
			Expression.Equal (Expression.Property (param, typeof(Question).GetMethod ("get_q_info_table_name")), Expression.Constant (Question.Q_INFO_TABLE_QUESTION_BASIC)),
			Expression.Equal (Expression.Property (param, typeof(Question).GetMethod ("get_q_info_id")), Expression.Property (Expression.Constant (this), typeof(QuestionBasic).GetMethod ("get_id")))
		);

		return Question.Find (Expression.Lambda<Func<Question, bool>> (getFirst, param));
	}

	public static QuestionBasic NewFromExplanation(JSONNode jsonData) {
		var theNewOne = new QuestionBasic ();
		// id, content and explanation sit under tf_ques, while answers is at the top level;
		// Convert.ToInt32 gives 0 for a null id and throws on non-numeric text.
		theNewOne.id = Convert.ToInt32((string) jsonData ["tf_ques"]["id"]);
		theNewOne.answers = jsonData ["answers"];
		theNewOne.content = jsonData ["tf_ques"] ["content"];
		theNewOne.explanation = jsonData ["tf_ques"] ["explanation"];
		return theNewOne;
	}

}
