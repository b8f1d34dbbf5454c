/*
 * Spins a transform about the z axis at a speed read from an animation curve. The coroutine
 * started by LaunchComponent samples the curve on each physics step while active, wrapping time
 * within waveLength. FixedUpdate applies that speed in turns per second.
 */
using UnityEngine;
using System.Collections;

public class ElementRotator : MonoBehaviour, IElementDecorator
{
    public bool startOnAwake;
    public bool active;
    public float startTime;
    float routineTime;
    public float waveLength;
    float curSize;
    float rotationSpeed;

    public Transform elementTrans;
    public AnimationCurve sizeDynamics;

    void Awake()
    {
        if (elementTrans == null)
        {
            elementTrans = transform;
        }
        curSize = sizeDynamics.Evaluate(0);
    }

    void Start()
    {
    }

    public void ActivateComponent(bool _active)
    {
        active = _active;
    }

    public void LaunchComponent()
    {
        StartCoroutine(ComponentRoutine());
        // The coroutine's first pass runs inside StartCoroutine before this line, so when active
        // it samples the earlier routineTime.
        routineTime = startTime;
    }

    public IEnumerator ComponentRoutine()
    {
        while (true)
        {
            if (active && elementTrans != null)
            {
                
                curSize = sizeDynamics.Evaluate(routineTime);
                rotationSpeed = curSize;
                routineTime += Time.fixedDeltaTime;

                ClampSize();
            }
            yield return new WaitForFixedUpdate();
        }
    }

    void ClampSize()
    {
        if (routineTime > waveLength)
        {
            // Wraps time into one period; for example, waveLength 2 and time 2.1 becomes 0.1. A
            // single adjustment only suffices while each step is shorter than waveLength.
            routineTime -= waveLength;
        }
        if (routineTime < 0)
        {
            routineTime += waveLength;
        }
    }

    void FixedUpdate()
    {
        if (active)
        {
            // A curve value of 1 gives 360 degrees per second.
            elementTrans.Rotate(Vector3.back * 360 * rotationSpeed * Time.fixedDeltaTime);
        }
    }

    void OnEnable()
    {
        if (startOnAwake)
        {
            LaunchComponent();
            active = true;
        }
    }
}
