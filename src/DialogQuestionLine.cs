/// <summary>
/// A dialog line of type Question that carries answer lines, which ProcessLine also processes, and
/// optionally a line that follows after the answers.
/// </summary>
public class DialogQuestionLine : DialogLine
{
	private DialogLine[] answers;

	public DialogQuestionLine(string _text, DialogLine[] _answers) : base(_text)
	{
		lineType = DialogLineType.Question;
		answers = _answers;
	}

	public DialogQuestionLine(string _text, DialogLine[] _answers, DialogLine _nextLine) : base(_text, _nextLine)
	{
		lineType = DialogLineType.Question;
		answers = _answers;
	}

	public DialogLine[] Answers { get { return answers; } set { answers = value; } }
}
