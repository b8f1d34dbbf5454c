/*
 * Animates a UI Image's fill amount toward a target over a given time, adding one increment per
 * physics step. Fill records the endpoints and duration, and starts the coroutine only when none
 * is running. A call made during a run only rewrites the fields. The running loop reads the new
 * `to` for its stop test and final value, but keeps its old step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GradualImageFiller : MonoBehaviour
{
    public Image img;

    public float current;
    public float from;
    public float to;
    public float dTime;
    public float step;
    public bool processing;

    void Awake()
    {
        if(img == null)
        {
            img = gameObject.GetComponent<Image>();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    public void Fill(float _from, float _to, float _dTime)
    {
        from = _from;
        to = _to;
        dTime = _dTime;
        if(!processing)
        {
            StartCoroutine(OperationCoroutine());
        }
    }

    public IEnumerator OperationCoroutine()
    {
        processing = true;
        if(from == to)
        {
            img.fillAmount = to;
            processing = false;
            yield break;
        }
        current = from;
        // The increment per fixed step is the total change divided by the number of steps. For
        // example, going from 0 to 1 over 0.5 s with a 0.02 s step gives 25 steps of 0.04.
        step = (to - from) / (dTime / Time.fixedDeltaTime);
        if(step > 0)
        {
            while(current < to)
            {
                current += step;
                img.fillAmount = current;
                yield return new WaitForFixedUpdate();
            }
            // The last increment can overshoot the target, so the fill is snapped to it.
            current = to;
            img.fillAmount = current;
        }
        if(step < 0)
        {
            while(current > to)
            {
                current += step;
                img.fillAmount = current;
                yield return new WaitForFixedUpdate();
            }
            current = to;
            img.fillAmount = current;
        }
        processing = false;
        yield break;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
