/*
 * Makes a transform pulse by setting its uniform X/Y scale from an AnimationCurve sampled over a
 * repeating time window of waveLength. Awake applies the curve's value at time 0. LaunchComponent
 * starts an endless coroutine that advances on each physics tick, but it only changes the scale
 * while active is true. OnEnable starts that coroutine itself when startOnAwake is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PulseDecorator : MonoBehaviour, IElementDecorator 
{
	public bool startOnAwake;
	public bool active;
	private float routineTime;
	public Transform elementTrans;
	public AnimationCurve sizeDynamics;
	public float waveLength;
	float curSize;


	private void Awake()
	{
		if (elementTrans == null) 
		{
			elementTrans = transform;
		}
		curSize = sizeDynamics.Evaluate (0f);
		elementTrans.localScale = new Vector3 (curSize, curSize, 1f);
	}

	// Use this for initialization
	void Start () 
	{
		
	}

    public void ActivateComponent(bool _active)
    {
		active = _active;
    }

	public void LaunchComponent()
    {
		// Each call starts another coroutine, and running copies each advance routineTime.
		StartCoroutine (ComponentRoutine ());
    }

	public IEnumerator ComponentRoutine()
    {
		while (true) 
		{
			if (active && elementTrans != null) 
			{
				curSize = sizeDynamics.Evaluate (routineTime);
				elementTrans.localScale = new Vector3 (curSize, curSize, 1f);
				// Time advances only while the pulse is active, so pausing resumes the pulse from
				// the same point.
				routineTime += Time.fixedDeltaTime;
				ClampSize ();
			}
			yield return new WaitForFixedUpdate ();
		}
    }
	private void ClampSize()
	{
		// Wraps the time into [0, waveLength]. For example, with waveLength 1, a time of 1.01
		// becomes 0.01.
		if (routineTime > waveLength) 
		{
			routineTime -= waveLength;
		}
		if (routineTime < 0) 
		{
			routineTime += waveLength;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

    private void OnEnable()
    {
		if (startOnAwake) 
		{
			LaunchComponent ();
			active = true;
		}
    }
}
