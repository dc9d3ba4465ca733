/*
 * Moves, turns and scales this object toward a pose taken from one chosen child title object, and
 * fades that title in or out. SlideTo picks the child named "object-" plus a name, keeps it in
 * slideToObject, and blends this transform toward the pose. SlideBack blends back to the default
 * pose and deactivates the child. Show and Hide fade whichever child slideToObject holds, so they
 * only fade between a SlideTo and a SlideBack. Each method is a coroutine that advances once per
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlideTitleBackgroundScript : MonoBehaviour
{
    public GameObject titleBackground;
    Vector3 defaultPosition;
    Vector3 defaultScale;
    /// <summary>
    /// The child currently shown. It is null before the first SlideTo and after SlideBack, and then
    /// Show and Hide only wait.
    /// </summary>
    Transform slideToObject;

    void Awake()
    {
        defaultPosition = new Vector3(0, 0, 1);
        defaultScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Ramps all four colour channels together from 0 to 1 over about one second of frame time. At
    /// timer 0.5 the colour is (0.5, 0.5, 0.5, 0.5), and the clamp makes the last frame land
    /// exactly on 1.
    /// </summary>
    public IEnumerator Show()
    {
        // Fade title object
        Material titleObjectMaterial = null;
        if (slideToObject != null)
        {
            titleObjectMaterial = slideToObject.GetComponent<MeshRenderer>().material;
        }
        float timer = 0;
        while (timer < 1.0f)
        {
            timer += Time.deltaTime;
            if (timer > 1)
            {
                timer = 1;
            }

            if (titleObjectMaterial != null)
            {
                titleObjectMaterial.color = new Color(timer, timer, timer, timer);
            }
            yield return null;
        }
    }

    public IEnumerator Hide()
    {
        Debug.Log("SlideTitleBackgroundScript::Hide");

        // Fade title object
        Material titleObjectMaterial = null;
        if (slideToObject != null)
        {
            titleObjectMaterial = slideToObject.GetComponent<MeshRenderer>().material;
        }
        // Runs Show in reverse: it starts at 1 and clamps at 0, so the title ends fully
        // transparent black.
        float timer = 1.0f;
        while (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = 0;
            }

            if (titleObjectMaterial != null)
            {
                titleObjectMaterial.color = new Color(timer, timer, timer, timer);
            }
            yield return null;
        }
    }

    public IEnumerator SlideTo(string objectName, float speed)
    {
        Debug.Log("SlideTo:" + objectName);

        Vector3 oldPosition = gameObject.transform.position;
        Quaternion oldRotation = gameObject.transform.rotation;
        Vector3 oldScale = gameObject.transform.localScale;

        Transform slideFromObject = slideToObject;
        // A child with exactly this name must exist under this transform, or the next line throws.
        slideToObject = transform.Find("object-" + objectName);
        slideToObject.gameObject.SetActive(true);

        // Starts the new title fully white and opaque, replacing any faded colour left by Hide.
        slideToObject.GetComponent<MeshRenderer>().material.color = Color.white;
        yield return null;

        // Lerp that object
        gameObject.transform.localPosition = defaultPosition;
        gameObject.transform.localRotation = Quaternion.identity;
        Vector3 newEulerRotation = slideToObject.eulerAngles;
        newEulerRotation.z = -newEulerRotation.z;
        gameObject.transform.eulerAngles = newEulerRotation;

        // Inverts the child's scale, so that parent scale times child scale is 1 on each axis: a
        // child scale of (2, 0.5, 1) gives (0.5, 2, 1). A zero component would divide by zero.
        gameObject.transform.localScale = new Vector3(1.0f / slideToObject.localScale.x, 1.0f / slideToObject.localScale.y, 1.0f / slideToObject.localScale.z);

        Vector3 newPosition = gameObject.transform.position;
        Quaternion newRotation = gameObject.transform.rotation;
        Vector3 newScale = gameObject.transform.localScale;

        newPosition.x = -slideToObject.position.x;
        newPosition.y = -slideToObject.position.y;

        gameObject.transform.position = newPosition;

        bool halfway = false;
        float timer = 0;
        while (timer < 1.0f)
        {
            // speed counts full transitions per second, so speed 2 finishes in about half a
            // second.
            timer += Time.deltaTime * speed;
            if (timer > 1)
            {
                timer = 1;
            }

            float curveTimer = GlobalScripts.EaseInOut(timer);
            gameObject.transform.position = Vector3.Lerp(oldPosition, newPosition, curveTimer);
            gameObject.transform.rotation = Quaternion.Lerp(oldRotation, newRotation, curveTimer);
            gameObject.transform.localScale = Vector3.Lerp(oldScale, newScale, curveTimer);

            // Runs once, on the first frame past the midpoint, and hides the previous title
            // partway through the motion.
            if (!halfway)
            {
                if (timer > 0.5f)
                {
                    halfway = true;
                    if (slideFromObject != null)
                    {
                        slideFromObject.GetComponent<MeshRenderer>().material.color = Color.clear;
                    }
                }
            }

            yield return null;
        }

        // The previous title's texture is freed and its object deactivated only after the blend
        // ends. That object needs a TitleObjectScript component.
        if (slideFromObject != null)
        {
            slideFromObject.gameObject.GetComponent<TitleObjectScript>().DestroyTexture();
            slideFromObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Blends from the pose the last SlideTo left toward defaultPosition, identity rotation and
    /// unit scale, using the same speed and easing as SlideTo.
    /// </summary>
    public IEnumerator SlideBack(float speed)
    {
        Vector3 oldPosition = gameObject.transform.position;
        Quaternion oldRotation = gameObject.transform.rotation;
        Vector3 oldScale = gameObject.transform.localScale;

        float timer = 0;
        while (timer < 1.0f)
        {
            timer += Time.deltaTime * speed;
            if (timer > 1)
            {
                timer = 1;
            }

            float curveTimer = GlobalScripts.EaseInOut(timer);
            gameObject.transform.position = Vector3.Lerp(oldPosition, defaultPosition, curveTimer);
            gameObject.transform.rotation = Quaternion.Lerp(oldRotation, Quaternion.identity, curveTimer);
            gameObject.transform.localScale = Vector3.Lerp(oldScale, defaultScale, curveTimer);

            yield return null;
        }

        if (slideToObject != null)
        {
            slideToObject.gameObject.GetComponent<TitleObjectScript>().DestroyTexture();
            slideToObject.gameObject.SetActive(false);
        }

        // With the reference cleared, the next SlideTo has no previous title to hide.
        slideToObject = null;
        Debug.Log("SlideBack complete");
    }
}
