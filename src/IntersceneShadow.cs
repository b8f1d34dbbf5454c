using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fade overlay between scenes, reachable through the static inst.
/// </summary>
public class IntersceneShadow : MonoBehaviour {


	public Image shadowImage;
	public CanvasGroup canvasGroup;

	public bool active;

	float step;
	float targetAlfa;

	public static IntersceneShadow inst;

	void Awake(){

		// The last instance to wake replaces any earlier one.
		inst = this;

		// Starts fully opaque, so a scene opens covered until ShowShadow fades it out.
		canvasGroup.alpha = 1f; // Start visibility

	}

	// Use this for initialization
	void Start () {
	
	}


	public void ShowShadow( float _from, float _to, float _t){
		
		canvasGroup.alpha = _from;
		
		targetAlfa = _to;
		
		// Per-physics-tick change; 0 to 1 over 0.5 s at a 0.02 s tick gives 0.04 per tick, about
		// 25 ticks.
		step = (_to - _from) / _t * Time.fixedDeltaTime;
		
		
		active = true;
		
	}


	// Update is called once per frame
	void FixedUpdate () {
	
		if (active) {  // Process shadow hide / show
			
			canvasGroup.alpha += step; // Change visibility
			
			
			// Limit visibility value
			if (step > 0) {
				
				if (canvasGroup.alpha >= targetAlfa) {
					
					
					canvasGroup.alpha = targetAlfa;
					
					
					active = false;
				}
				
			}
			
			// Limit visibility value
			if (step < 0) {
				
				if (canvasGroup.alpha <= targetAlfa) {
					
					
					canvasGroup.alpha = targetAlfa;
					
					
					active = false;
				}
				
			}
			
			
		
	}
}
}
