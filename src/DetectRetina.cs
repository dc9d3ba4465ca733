/*
 * Lazily created singleton that holds a display scale factor. Instance uses double-checked locking
 * on _lock, so concurrent first calls still create one object. GetRetina returns the factor, which
 * the constructor sets to 1.0.
 */
using UnityEngine;

public class DetectRetina {
	
	private static volatile DetectRetina _instance;
    private static object _lock = new object();

    private float _scaleFactor;
	
	private DetectRetina(){
		_scaleFactor = 1.0f;
	}

    public static DetectRetina Instance
    {
        get
        {
            if (_instance == null)
            {
                lock(_lock)  
                {  
                    if (_instance == null)
                        _instance = new DetectRetina();

                }
            }
            return _instance;
        }
    }

    public float GetRetina() {
		return _scaleFactor;
	}
}
