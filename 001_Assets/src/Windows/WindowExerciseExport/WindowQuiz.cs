using UnityEngine;

// A quiz window of the scene: its question and answers (with their translation ids and the correct ones); it shows
// itself when its control button becomes the current one and hides on another. A default-logic quiz is one the exercise
// window can export.
public class WindowQuiz : kWindow {
	public string buttonId = string.Empty;
	public string quizId = string.Empty;
	public bool defaultLogic = true;
	public string question = string.Empty;
	public string[] answers = new string[0];
	public string[] answerIds = new string[0];
	public int[] correctAnswers = new int[0];

	public override void Awake() {
		base.Awake();
		origEnabled = false;
		rawTitle = title = question;
	}

	public virtual bool IsDefaultLogic() { return defaultLogic; }
	public virtual int GetAnswersCount() { return answers.Length; }
	public virtual string GetRawQuestion() { return question; }
	public virtual string GetQuestionTranslationId() { return quizId; }
	public virtual string[] GetRawAnswers() { return answers; }
	public virtual string[] GetAnswersIds() { return answerIds; }
	public virtual int[] GetCorrectAnswers() { return correctAnswers; }

	public override void OnControlButtonClick(object[] _params) {
		bool own = kUtils.StringsEqual(((ControlButtonStruct)_params[0]).id, buttonId);
		if (own && !enabled) Show();
		else if (!own && enabled) Hide();
	}

	public override void Content(Rect rect, bool isRTL, Event @event) {
		GUIStyle style = GUI.skin.label;
		float y = 0;
		foreach (string answer in answers) {
			GUI.Label(new Rect(0, y, rect.width, style.lineHeight), answer, style);
			y += style.lineHeight;
		}
		SetSize(300, (int)(headerRect.height + y));
	}
}
