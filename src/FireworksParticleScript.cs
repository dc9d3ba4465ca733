/*
 * Moves the particle emitter to a random local x in -1..1 and y in -0.5..1, keeping its starting
 * z. The first move comes after 0.2 s and later moves every 0.8 s. StopParticles turns off
 * looping, waits six seconds, then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class FireworksParticleScript : MonoBehaviour {
	
	private float _timer;
	
	Vector3 _position;
	
	void Start() {
		_timer = 0.2f;

		_position = gameObject.transform.localPosition;
	}
	
	void Update () {
		_timer = _timer - Time.deltaTime;
		
		if (_timer < 0.0f) {
			// Adding 0.8 instead of resetting carries the overshoot forward: a timer of -0.05
			// becomes 0.75.
			_timer = _timer + 0.8f;
			
			_position.x = Random.Range(-1.0f, 1.0f);
			_position.y = Random.Range(-0.5f, 1.0f);
			transform.localPosition = _position;
		}
		
	}

    public void StopParticles() {
        StartCoroutine(StopParticlesEnumerator());
    }

    IEnumerator StopParticlesEnumerator() {
        ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();
        var psmain = ps.main;
        psmain.loop = false;

        yield return new WaitForSeconds(6);

        gameObject.SetActive(false);
    }
}
