/*
 * One choice option, deserialized from QuestionChoice's selections JSON; position is its label.
 */
using SQLite4Unity3d;


public class QuestionSelection {

	public QuestionSelection() {
	}
	public bool is_answer{set;get;}
	public string content{set;get;}
	public string position{set;get;}


}
