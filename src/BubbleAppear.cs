/*
 * Scales a transform along an animation curve after a random delay, in a coroutine stepped once
 * per physics update. Awake applies the curve's value at time zero as the starting scale.
 * LaunchComponent starts the routine, and OnEnable calls it when startOnAwake is set. The routine
 * stops once elapsed time passes waveLength, unless looped is true.
 */
using UnityEngine;
using System.Collections;

public class BubbleAppear : MonoBehaviour, IElementDecorator
{
    public bool startOnAwake;
    public bool active;
    public bool looped;
    public float waveLength;

    public Vector2 delayRange;

    public Transform elementTrans;
    public AnimationCurve sizeDynamics;
    public float routineTime;
    public float curSize;

    void Awake()
    {
        if(elementTrans == null)
        {
            elementTrans = transform;
        }
        curSize = sizeDynamics.Evaluate(0);
        elementTrans.localScale = new Vector3(curSize, curSize, 1);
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
        active = true;
        StartCoroutine(ComponentRoutine());
    }

    public IEnumerator ComponentRoutine()
    {
        // The delay is drawn again on every launch, anywhere between delayRange.x and
        // delayRange.y.
        yield return new WaitForSeconds(Random.Range(delayRange.x, delayRange.y));
        routineTime = 0;
        while (active)
        {
            if (active && elementTrans != null)
            {
                curSize = sizeDynamics.Evaluate(routineTime);
                elementTrans.localScale = new Vector3(curSize, curSize, 1);
                // The loop yields WaitForFixedUpdate on each pass, so elapsed time grows by the
                // fixed timestep.
                routineTime += Time.fixedDeltaTime;

                ClampSize();
            }
            yield return new WaitForFixedUpdate();
        }
    }

    void ClampSize()
    {
        // When looped is true, routineTime is never reset, so past waveLength the curve's wrap
        // mode decides the scale.
        if (routineTime > waveLength)
        {
            if (looped == false)
            {
                active = false;
            }
        }
    }

    void Update()
    {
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
