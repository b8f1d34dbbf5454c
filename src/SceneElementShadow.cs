using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shadow effect for elements in game scene
/// </summary>
public class SceneElementShadow : MonoBehaviour {

	public Image shadowImage;
	public CanvasGroup canvasGroup;

	public bool active;

	float step;
	float targetAlfa;



	/// <summary>
	/// Processes shadow effected element
	/// </summary>
	/// <param name="_from">Starting visibility of element.</param>
	/// <param name="_to">Final visibility of element.</param>
	/// <param name="_t">Timing</param>
	public void ShowShadow( float _from, float _to, float _t){
		
		canvasGroup.alpha = _from;
		
		targetAlfa = _to;
		
		// Per-physics-tick change; 1 to 0 over 0.5 s at a 0.02 s tick gives -0.04 per tick. A zero
		// _t divides by zero.
		step = (_to - _from) / _t * Time.fixedDeltaTime;
		
		
		active = true;
		
	}


	// Update is called once per frame
	void FixedUpdate () {
	
		if (active) {  // Process shadow hide / show
			
			canvasGroup.alpha += step; // Change visibility
			
			
			// Limit visibility value
			if (step > 0) {
				
				// Uses >= because alpha never rises above 1, so a fade up to 1 lands on the target.
				if (canvasGroup.alpha >= targetAlfa) {
					
					
					canvasGroup.alpha = targetAlfa;
					
					
					active = false;
				}
				
			}
			
			// Limit visibility value
			if (step < 0) {
				
				// Uses <= so a fade that lands exactly on the target also stops.
				if (canvasGroup.alpha <= targetAlfa) {
					
					
					canvasGroup.alpha = targetAlfa;
					
					
					active = false;
				}
				
			}
			

		}
	}
}
