/*
 * Shows the element's charge state by setting the sprite renderer's alpha to 1 when charged and
 * 0.3 when not, keeping its RGB. An update manager first calls InitializeFunction to bind the
 * element and a completion callback. It then calls OnElementUpdate, whose coroutine applies the
 * alpha, waits one fixed-update step and reports back through that callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChargeRepresentation : MonoBehaviour, IElementUpdator
{
    public IPuzzleElement _puzzleElement;
    public IPuzzleElement puzzleElement
    {
        get
        {
            return _puzzleElement;
        }
    }
    public int _exeOrderNum;
    public int exeOrderNum
    {
        get
        {
            return _exeOrderNum;
        }
    }

    public SpriteRenderer spriteRenderer;

    public bool processing = false;

    /// <summary>
    /// Assigned by InitializeFunction, so OnElementUpdate needs initialization first or invoking
    /// this throws.
    /// </summary>
    System.Action onFinishReport;


    public void InitializeFunction(IPuzzleElement _puzzleElement, System.Action _onFinishReport)
    {
        this._puzzleElement = _puzzleElement;
        onFinishReport = _onFinishReport;
    }

    public void OnElementUpdate()
    {
        StartCoroutine(ChargeCheckCoroutine());
    }
    public IEnumerator ChargeCheckCoroutine()
    {
        if (!processing)
        {
            processing = true;
            if (_puzzleElement.charged)
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f);
            }
            if (!_puzzleElement.charged)
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0.3f);
            }

            processing = false;
            // Completion is reported one fixed-update step after the color change, not in the same
            // frame.
            yield return new WaitForFixedUpdate();
            onFinishReport();
        }
    }
}
