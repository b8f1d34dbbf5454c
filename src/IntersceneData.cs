using UnityEngine;

public class IntersceneData : MonoBehaviour {

    public static IntersceneData inst;

	// Use this for initialization
	void Awake () {
	    // The first instance becomes the singleton and survives scene loads. Later duplicates
	    // destroy themselves.
	    if (inst == null) {
            inst = this;
            DontDestroyOnLoad(inst.gameObject);
        }
        else {
            Destroy(gameObject);
        }
	}

    void Start() {

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
