/*
 * Queues achievement names and shows them one at a time. Update starts DisplayAchievement only
 * while ready is set, and the coroutine clears ready for its whole run. The run plays the sprite,
 * particles and sound, holds for five seconds, fades for about one, then sets ready again.
 * PopAchievement can be called any number of times, and names wait in arrival order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroupAchievementPopControllerScript : MonoBehaviour {
    public Transform groupGlobal;
    SaveDataScript saveDataScript;

    public tk2dSprite achievementSprite;
    public ParticleSystem achievementParticle;

    /// <summary>
    /// Created in Start, so PopAchievement and Update rely on Start having run.
    /// </summary>
    public Queue<string> achievementQueue;

    bool ready;

    void Start()
    {
        achievementQueue = new Queue<string>();

        ready = true;
        saveDataScript = groupGlobal.gameObject.GetComponent<SaveDataScript>();
    }

    public void PopAchievement(string achievementName)
    {
        achievementQueue.Enqueue(achievementName);        
    }

    void Update()
    {
        // display the next achievement if we're not doing something
        if (achievementQueue.Count != 0 && ready)
        {
            StartCoroutine(DisplayAchievement(achievementQueue.Dequeue()));
        }
    }

    IEnumerator DisplayAchievement(string achievementName)
    {
        ready = false;

        // show the achievement
        achievementSprite.gameObject.SetActive(true);
        achievementParticle.gameObject.SetActive(true);

        // The name must be a key in achievementsDictionary; its spriteName selects the sprite
        // frame.
        int spriteId = achievementSprite.GetSpriteIdByName(saveDataScript.achievementsDictionary[achievementName].spriteName);
        
        achievementSprite.spriteId = spriteId;
        achievementSprite.color = Color.white;

        achievementParticle.Play();

        AudioOneShot.instance.PlayAchievementPop();

        // fade it off 
        yield return new WaitForSeconds(5.0f);
        
        float fade = 1.0f;
        // Alpha drops by deltaTime each frame, going from 1 to 0 in about one second. It is
        // clamped so the last frame draws at exactly zero before the sprite is turned off.
        while (fade > 0.0f)
        {            
            fade -= Time.deltaTime;
            if (fade < 0.0f) fade = 0.0f;
            achievementSprite.color = new Color(1, 1, 1, fade);
            yield return null;
        }

        achievementSprite.gameObject.SetActive(false);

        ready = true;
    }
}
