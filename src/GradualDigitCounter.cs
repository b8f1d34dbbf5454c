/*
 * Animates a UI Text from one integer to another over a given time. Fill stores the range and
 * starts OperationCoroutine unless one is running; the coroutine adds a fixed step each physics
 * tick, then shows the exact target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GradualDigitCounter : MonoBehaviour 
{
	public Text digitsText;

	public float dTime;
	public float currentF;
	public float step;
	public int current;
	public int from;
	public int to;
	public bool processing;

	private void Awake()
	{
		if (digitsText == null) 
		{
			digitsText = gameObject.GetComponent<Text> ();
		}
	}

	private void Start()
	{
		
	}

	public void Fill(int _from, int _to, float _dTime)
	{
		from = _from;
		to = _to;
		dTime = _dTime;
		// While a run is active, only the fields change: the loop keeps its step but stops at the
		// new target.
		if (!processing) 
		{
			StartCoroutine (OperationCoroutine());
		}
	}

	public IEnumerator OperationCoroutine()
	{
		processing = true;
		current = from;
		currentF = from;
		// Step per physics tick. For example, 0 to 100 over dTime 1 with fixedDeltaTime 0.02 gives
		// 50 ticks of 2.
		step = (to - from) / (dTime/Time.fixedDeltaTime);

		if (step > 0) 
		{
			while (currentF < to) 
			{
				currentF += step;
				digitsText.text = currentF.ToString ("F0");

				yield return new WaitForFixedUpdate ();
			}
		}

		if (step < 0) 
		{
			while (currentF > to) 
			{
				currentF += step;
				digitsText.text = currentF.ToString ("F0");

				yield return new WaitForFixedUpdate ();
			}
		}
		// Snaps to the target so that overshooting by a partial step never stays on screen.
		currentF = to;
		digitsText.text = currentF.ToString ("F0");
		processing = false;
	}

	void Update()
	{
	}
}
