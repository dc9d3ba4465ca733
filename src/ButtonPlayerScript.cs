/*
 * Shows the player's play and progress strings from SaveDataScript on two TextMesh children, which
 * Awake looks up by child name when they are not set in the inspector.
 */
using UnityEngine;

public class ButtonPlayerScript : MonoBehaviour
{
	public Transform globalObject;
	SaveDataScript saveDataScript;
		
	public TextMesh textPlay;
	public TextMesh textProgress;
	
	void Awake ()
	{
		if (textPlay == null)
		{
			textPlay = transform.Find ("UnityTextPlay").GetComponent<TextMesh> ();
		}
		
		if (textProgress == null)
		{
			textProgress=transform.Find ("UnityTextProgress").GetComponent<TextMesh> ();
		}
		
		if (globalObject == null)
		{
			Debug.LogError ("Need to set Global Object for ButtonPlayerScript");
		}
		else
		{
			saveDataScript = globalObject.GetComponent<SaveDataScript> ();
		}
	}
	
	/// <summary>
	/// Needs Awake to have found saveDataScript first; it copies the current values once and does
	/// not follow later changes.
	/// </summary>
	public void UpdateText ()
	{
		textPlay.text = saveDataScript.playerProgress.play;
		textProgress.text = saveDataScript.playerProgress.progress;
	}
}
