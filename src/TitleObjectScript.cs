/*
 * Loads a title image from a PNG stored as a Resources TextAsset whenever the object is enabled
 * without a texture. DestroyTexture frees the image, and the slide coroutines call it before
 * deactivating the object, so the next enable loads it again.
 */
using UnityEngine;

public class TitleObjectScript : MonoBehaviour
{
    public string objectName = string.Empty;
    Texture2D texture;

    void Awake()
    {
        if (objectName == string.Empty)
        {
            // Removes the first seven characters, the "object-" prefix that SlideTo looks up, so
            // "object-cat" gives "cat". A name shorter than seven characters throws.
            objectName = transform.name.Remove(0, 7);
        }
    }

    void OnEnable()
    {
        if (texture == null)
        {
            // The 4×4 size is a placeholder that LoadImage resizes to match the PNG.
            texture = new Texture2D(4, 4, TextureFormat.ARGB32, true);

            TextAsset textAsset = (TextAsset)Resources.Load("TitlePNG/title-" + objectName + ".png", typeof(TextAsset));
            ImageConversion.LoadImage(texture, textAsset.bytes);
            texture.name = "titleobject";
            MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
            meshRenderer.material.mainTexture = texture;
            meshRenderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
            meshRenderer.material.mainTexture.filterMode = FilterMode.Trilinear; 

            // The decoded pixels now live in the texture, so the raw bytes can be unloaded.
            Resources.UnloadAsset(textAsset);
        }
    }

    public void DestroyTexture()
    {
        GetComponent<Renderer>().material.mainTexture = null;
        Destroy(texture);
        texture = null;
    }
}
