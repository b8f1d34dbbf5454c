/*
 * Swaps a sprite's material to match whether its puzzle element is charged, then reports
 * completion. InitializeFunction must run first to store the element and callback. Each
 * OnElementUpdate starts a coroutine that picks the material, waits one physics step and invokes
 * the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChargeMaterialReaction : MonoBehaviour, IElementUpdator
{
    public IPuzzleElement _puzzleElement;
    public int _exeOrderNum;

    public SpriteRenderer spriteRenderer;

    public bool processing = false;

    protected System.Action onFinishReport;
    public Material chargedMat;
    public Material unChargeMat;

    public IPuzzleElement puzzleElement { get { return _puzzleElement; } }

    public int exeOrderNum { get { return _exeOrderNum; } }

    public void InitializeFunction(IPuzzleElement _puzzleElement, System.Action _onFinishReport)
    {
        this._puzzleElement = _puzzleElement;
        this.onFinishReport = _onFinishReport;
    }

    public void OnElementUpdate()
    {
        StartCoroutine(ChargeCheckCoroutine());
    }

    public virtual IEnumerator ChargeCheckCoroutine()
    {
        if(!processing)
        {
            processing = true;
            // Exactly one of the two branches applies, so the renderer ends on either chargedMat
            // or unChargeMat.
            if(_puzzleElement.charged)
            {
                // Assigning sharedMaterial swaps the renderer's material asset without creating a
                // per-renderer copy.
                spriteRenderer.sharedMaterial = chargedMat;
            }
            if (!_puzzleElement.charged)
            {
                spriteRenderer.sharedMaterial = unChargeMat;
            }
            processing = false;
            // The report is held back until after the next physics step.
            yield return new WaitForFixedUpdate();
            onFinishReport();
        }
    }
}
