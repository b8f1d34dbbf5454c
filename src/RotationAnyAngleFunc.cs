/*
 * Turns a transform about z by angularStep per interaction, decreasing its angle, and shifts the
 * puzzle element's connection data to match. It then invokes the answer callback.
 * InitializeFunction must run first to store the element and add the finish report to answer. An
 * interaction during a running turn does not start a second animation. Instead it extends the
 * target by another step and shifts the data at once, so answer fires once when the whole turn
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotationAnyAngleFunc : MonoBehaviour, IFunctionComponent
{
    private System.Action _answer;
    private bool processing = false;
    public Transform movablePart;

    public ProcessTimeType _processTimeType;
    public IPuzzleElement _puzzleElement;
    public int _exeOrderNum;

    public float angularStep;

    private float curOffset;
    private float targetOffset;

    public System.Action answer { get { return this._answer; } set { this._answer = value; } }
    public ProcessTimeType processTimeType { get { return _processTimeType; } }
    public IPuzzleElement puzzleElement { get { return _puzzleElement; } }

    public int exeOrderNum { get { return _exeOrderNum; } }

    public void InitializeFunction(IPuzzleElement _puzzleElement, System.Action _onFinishReport)
    {
        this._puzzleElement = _puzzleElement;
        answer += _onFinishReport;
    }

    public void Interaction()
    {
        StartCoroutine(RotationCoroutine());
    }

    public IEnumerator RotationCoroutine()
    {
        // The running loop compares against targetOffset on every step, so raising it here
        // lengthens the turn already in progress.
        if (processing)
        {
            targetOffset += angularStep;
            RotateConnectionsData();
            yield break;
        }
        if(!processing)
        {
            processing = true;
            curOffset = 0;
            targetOffset = angularStep;
            float curRot = movablePart.localEulerAngles.z;
            while(curOffset <= targetOffset)
            {
                // The turn advances 180 degrees per second. At a 0.02 s fixed step that is 3.6
                // degrees per iteration, so a 90 degree step takes 25 iterations.
                curOffset += 360 / 2f * Time.fixedDeltaTime;
                movablePart.localEulerAngles = new Vector3(0, 0, curRot - curOffset);
                yield return new WaitForFixedUpdate();
            }
            // The final increment overshoots, so the angle is set exactly from the start angle.
            movablePart.localEulerAngles = new Vector3(0, 0, curRot - targetOffset);
            RotateConnectionsData();
            processing = false;
            answer();
        }
    }

    private void RotateConnectionsData()
    {
        // Cyclic shift of one slot toward higher indices, with the last entry wrapping to index 0,
        // so [A,B,C,D] becomes [D,A,B,C]. Expects at least one connection.
        ConnectionType lastC = _puzzleElement.connections[_puzzleElement.connections.Length - 1];
        for(int i = _puzzleElement.connections.Length - 1; i > 0; i--)
        {
            _puzzleElement.connections[i] = _puzzleElement.connections[i-1];
        }
        _puzzleElement.connections[0] = lastC;

        foreach(IntID id in _puzzleElement.neighSideDict.Keys)
        {
            int side = _puzzleElement.neighSideDict[id] + 1;
            if(side >= _puzzleElement.connections.Length)
            {
                side -= _puzzleElement.connections.Length;
            }
        }
    }
}
