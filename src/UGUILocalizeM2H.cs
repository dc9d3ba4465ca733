using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

[RequireComponent( typeof( Text ) )]
[AddComponentMenu( "UI/LocalizeM2H" )]
public class UGUILocalizeM2H : MonoBehaviour
{
    /// <summary>
    /// Key that will be used to translate the text
    /// </summary>
    public string key;

    /// <summary>
    /// Optional sheet name if you need to search in something other than the global one
    /// </summary>
    private string sheet = "Localisation";

	private void OnEnable()
	{
        Localize();
	}

	private void Start()
	{ 
        Localize();
	}

	public void ChangedLanguage(LanguageCode code)
	{ 
        Localize(); 
    }
    
	public void Localize()
	{ 
        Text lbl = GetComponent<Text>(); 
        RawImage img = GetComponent<RawImage>(); 
        Texture tex = img != null ? img.texture : null; 
        
        string value = string.IsNullOrEmpty( key ) ? string.Empty : ( !string.IsNullOrEmpty( sheet ) ? Language.Get( key, sheet ) : Language.Get( key ) ); 
        
        if ( lbl != null ) 
        { 
            lbl.text = value; 
        } 
        else if ( tex != null ) 
        { 
            tex.name = value; 
        } 
    }


}
