/// <summary>
/// The <see cref="DialogAnswerLine"/> class.
/// </summary>
public class DialogAnswerLine : DialogLine
{
	/// <summary>
	/// The answer types.
	/// </summary>
	public enum AnswerTypes
	{
		Default,
		StartQuest,
		DeclineQuest,
		AdvanceQuest,
		ContinueQuest,
		CancelQuest,
		Deliver,
		Male,
		Female,
		CancelDelivery,
		ContinueReview,
		CancelReview
	}

	/// <summary>
	/// The answer type.
	/// </summary>
	private AnswerTypes answerType;

	/// <summary>
	/// Initializes a new instance of the <see cref="DialogAnswerLine"/> class.
	/// </summary>
	/// <param name="_text">Text.</param>
	/// <param name="_nextLine">Next line.</param>
	public DialogAnswerLine(string _text, DialogLine _nextLine) : base(_text, _nextLine)
	{
		// Marks this line as an answer so the dialog flow can tell it apart from plain lines and
		// questions.
		lineType = DialogLineType.Answer;
	}

	/// <summary>
	/// Gets or sets the dialog answer type.
	/// </summary>
	/// <value>Type of the answer.</value>
	public AnswerTypes AnswerType
	{
		// AnswerType tells the dialog flow which action to take when this answer is picked;
		// Default is used when none was set.
		get
		{
			return answerType;
		}
		
		set
		{
			answerType = value;
		}
	}
}
