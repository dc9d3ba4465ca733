using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Gives each active touch the smallest free slot number, kept for the touch's lifetime and reused
/// after release.
/// </summary>
public class TouchTracker : MonoBehaviour
{
    int validateTouchDictionaryTimer;
    Dictionary<int, int> touchFingers;

    void Awake()
    {
        touchFingers = new Dictionary<int, int>();
        validateTouchDictionaryTimer = 0;
    }

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                // A touch that ended with this fingerId gives its slot up. With slots 0 and 2 taken,
                // the new touch gets slot 1.
                touchFingers.Remove(touch.fingerId);
                int slot = 0;
                while (touchFingers.ContainsValue(slot))
                {
                    slot++;
                }

                touchFingers[touch.fingerId] = slot;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // Removal waits two frames, so code reading the slot of an ending touch can still
                // find it.
                StartCoroutine(Remove(touch.fingerId));
            }
        }

        // Every 60 frames, make sure that we're not holding fingerId entries that
        // don't exist in the touches count anymore.
        if (validateTouchDictionaryTimer-- < 0)
        {
            validateTouchDictionaryTimer = 60;
            StartCoroutine(ValidateTouchDictionary());
        }
    }

    IEnumerator Remove(int fingerId)
    {
        yield return null;
        yield return null;
        // A new touch with the same fingerId keeps its slot.
        foreach (Touch touch in Input.touches)
        {
            if (touch.fingerId == fingerId && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                yield break;
            }
        }
        touchFingers.Remove(fingerId);
    }

    IEnumerator ValidateTouchDictionary()
    {
        // If there are no touches,
        if (Input.touchCount == 0)
        {
            yield return null;
            yield return null;
            // and there are still none, clear all entries.
            if (Input.touchCount == 0)
            {
                touchFingers.Clear();
            }
        }
    }

    /// <summary>
    /// Get the stable finger slot assigned to a touch
    /// </summary>
    /// <param name="fingerId">The fingerId of the touch.</param>
    /// <returns>The assigned finger slot, or -1 if the touch is not tracked.</returns>
    public int GetFingerId(int fingerId)
    {
        if (touchFingers.ContainsKey(fingerId))
        {
            return touchFingers[fingerId];
        }
        return -1;
    }
}
