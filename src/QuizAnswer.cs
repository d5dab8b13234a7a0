using UnityEngine;

/// <summary>
/// One answer slot of a quiz panel: its button object and the label that shows the answer text.
/// </summary>
[System.Serializable]
public class QuizAnswer {
	public GameObject ansOptGO;
	public UILabel answerLabel;
}
