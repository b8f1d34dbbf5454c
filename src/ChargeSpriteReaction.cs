/*
 * Shows the charge state by swapping the renderer's sprite between chargeOnSprite and
 * chargeOffSprite. It follows the same updator contract as the alpha version: InitializeFunction
 * stores the element and callback, and OnElementUpdate starts a coroutine. That coroutine sets the
 * sprite, waits one fixed-update step and calls onFinishReport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChargeSpriteReaction : MonoBehaviour, IElementUpdator
{
    public IPuzzleElement _puzzleElement;
    public int _exeOrderNum;
    public IPuzzleElement puzzleElement
    {
        get
        {
            return _puzzleElement;
        }
    }
    public int exeOrderNum
    {
        get
        {
            return _exeOrderNum;
        }
    }

    public SpriteRenderer spriteRenderer;

    public Sprite chargeOnSprite;
    public Sprite chargeOffSprite;

    public bool processing = false;

    /// <summary>
    /// Set by InitializeFunction; the coroutine invokes it to tell the manager this updator
    /// finished.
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
                spriteRenderer.sprite = chargeOnSprite;
            }
            if (!_puzzleElement.charged)
            {
                spriteRenderer.sprite = chargeOffSprite;
            }

            processing = false;
            yield return new WaitForFixedUpdate();
            onFinishReport();
        }
    }
}
