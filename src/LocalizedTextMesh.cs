using UnityEngine;

// Automatically tag any TextMesh component that this script is attached to,
// then localize it according to current language via a key defined here.
[RequireComponent( typeof( TextMesh ) )]
public class LocalizedTextMesh : MonoBehaviour
{
	/////////////////////////////////
	// Public fields exposed in Editor for each TextMesh
	/////////////////////////////////
		
	// "LABEL_BINGOGOLD2" within LOCALIZATION SPREADSHEET
	public string keyValue;
	
	/// <summary>
	/// Runs once on Awake; call LocalizeTextMesh again after a language change.
	/// </summary>
	public void Awake (){
		LocalizeTextMesh( keyValue );
	}

	public void LocalizeTextMesh( string keyValue ){
		// Only null is rejected; an empty key still goes to Language.Get.
		if( keyValue == null )
		{
			Debug.LogError( "Please set the KeyValue that should be used for this TextMesh (" + this.name + ")" );
			return;
		}

		TextMesh textmesh = this.gameObject.GetComponent<TextMesh>();
		textmesh.text = Language.Get( keyValue );
	}
}
