/*
 * Shows the charge state through alpha, 1 when charged and 0.3 when not, but as a function
 * component that runs on Interaction rather than on element update. The adapter reads
 * processTimeType to choose which completion callback to pass to InitializeFunction. The coroutine
 * recolors, waits one fixed-update step, then invokes answer so the adapter can count this
 * component as finished in its block.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChargeRepresentationFunc : MonoBehaviour, IFunctionComponent
{
    public SpriteRenderer spriteRenderer;

    System.Action _answer;

    bool processing = false;

    public System.Action answer
    {
        get
        {
            return _answer;
        }
        set
        {
            _answer = value;
        }
    }

    [SerializeField]
    public ProcessTimeType _processTimeType;
    /// <summary>
    /// Set in the inspector; the adapter maps Prior, Update and Post to different completion
    /// callbacks.
    /// </summary>
    public ProcessTimeType processTimeType
    {
        get
        {
            return _processTimeType;
        }
    }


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


    public void InitializeFunction(IPuzzleElement _puzzleElement, System.Action _onFinishReport)
    {
        this._puzzleElement = _puzzleElement;
        // Uses += rather than =, so each InitializeFunction call adds another subscriber and every
        // one runs on each answer().
        answer += _onFinishReport;
    }

    public void Interaction()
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
            yield return new WaitForFixedUpdate();
            // Invokes all subscribed callbacks at once, which with the adapter advances its block
            // counter.
            answer();
        }
    }
}
