// Question kinds: the keys of a fight's q_infos object and the values of Question.ques_type_id.
// Only CHOICE, BASIC and FILL_IN have their own tables and renderers.
public static class QuestionTypes {
	public const int CHOICE = 1;
	public const int BASIC = 2;
	public const int FILL_IN = 3;
	public const int PDF = 4;
	public const int PICTURE = 5;
	public const int MATCH = 6;
}
