using UnityEngine;

/// <summary>
/// Grade text over a player, on a child of the player prefab.
/// </summary>
public class ChatParticipant : MonoBehaviour {

	public UILabel label_grade;

	public void Set_hudText_Grade(string grade)
	{
		label_grade.text = grade;
	}
}
