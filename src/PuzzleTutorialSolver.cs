/*
 * Solves one tutorial element by triggering its interaction again and again until its connections
 * match the answer stored by Initialize. Initialize keeps a copy of each element's connections,
 * keyed by id, and must run before any check because it creates that table. SolveElement stores
 * the element and the delay, then starts the coroutine. The coroutine subscribes ElementChanged to
 * the element's answer event and calls Interaction. Each answer restarts the coroutine, so the
 * loop ends only when the check passes; at that point the handler is removed and _solving is
 * cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// solver for tutorial
/// </summary>
public class PuzzleTutorialSolver : MonoBehaviour, IPuzzleSolver
{
    public Dictionary<IntID, ConnectionType[]> correctConnections;

    IPuzzleElement processingElement;

    public bool _solving;

    public bool solving
    {
        get
        {
            return _solving;
        }
    }

    bool signedToEvent = false;
    float delay = 0;

    void Start()
    {

    }

    /// <summary>
    /// Fill ref to correct puzzle
    /// </summary>
    /// <param name="_correctElementArray"></param>
    public void Initialize (IPuzzleElement[] _correctElementArray)
    {
        correctConnections = new Dictionary<IntID, ConnectionType[]>();

        for (int i = 0; i < _correctElementArray.Length; i++)
        {
            // The connections go into a new array, so later changes to the element's own array
            // leave the stored answer unchanged. An id that appears twice makes Add throw.
            correctConnections.Add(_correctElementArray[i].id, new ConnectionType[_correctElementArray[i].connections.Length]);
            for (int j = 0; j < correctConnections[_correctElementArray[i].id].Length; j++)
            {
                correctConnections[_correctElementArray[i].id][j] = _correctElementArray[i].connections[j];
            }
        }
    }

    /// <summary>
    /// Start solving element _puzzleElement
    /// </summary>
    /// <param name="_puzzleElement"></param>
    public void SolveElement(IPuzzleElement _puzzleElement)
    {
        processingElement = _puzzleElement;
        delay = 0;

        StartCoroutine(ElementSolutionCoroutine(processingElement));
    }

    /// <summary>
    /// Start solving element _puzzleElement after _delay
    /// </summary>
    /// <param name="_puzzleElement"></param>
    /// <param name="_delay"></param>
    public void SolveElement(IPuzzleElement _puzzleElement , float _delay)
    {
        processingElement = _puzzleElement;
        delay = _delay;
        StartCoroutine(ElementSolutionCoroutine(processingElement));
    }

    public bool IsElementCorrect(IPuzzleElement _puzzleElement )
    {
        bool result = true;

        // An element with no stored id, or one of type None, counts as correct. Otherwise it is
        // correct only if every stored side equals the element's current connection on that side.
        if (correctConnections.ContainsKey(_puzzleElement.id) && !_puzzleElement.elementType.Contains( PuzzleElementType.None) )
        {
            ConnectionType[] correctElementArray = correctConnections[_puzzleElement.id];

            for (int i = 0; i < correctElementArray.Length; i++)
            {
                if (correctElementArray[i] != _puzzleElement.connections[i])
                {
                    result = false;
                }
            }
        }

        return result;
    }

    public IEnumerator ElementSolutionCoroutine(IPuzzleElement _puzzleElement)
    {
        UnityEngine.Debug.Log("Solving element: " + _puzzleElement.id.x + ", " + _puzzleElement.id.y);

        _solving = true;

        // The delay field is shared across calls, so it applies again to every rerun started by
        // ElementChanged, and a new SolveElement call changes it for the loop already running.
        yield return new WaitForSeconds(delay);

        IFunctionComponent _elFunction = _puzzleElement.cTransform.gameObject.GetComponent<IFunctionComponent>();

        if (IsElementCorrect(_puzzleElement) == false)
        {
            // The flag keeps ElementChanged from being added a second time when a rerun finds the
            // element still wrong.
            if (signedToEvent == false)
            {
                _elFunction.answer += ElementChanged;
            }
            //signedToEvent means added callback fonction nessasarry when connection modif(upd element visual)

            signedToEvent = true;

            _elFunction.Interaction();
        }
        else
        {
            if (signedToEvent == true)
            {
                // The handler is removed from the element whose check has just passed, which ends
                // the loop.
                _elFunction.answer -= ElementChanged;
                signedToEvent = false;
            }
            _solving = false;
        }
    }
   
    /// <summary>
    /// if element with which we work was changed
    /// solver will know about it throigh th event
    /// event "Interaction" and method calls
    /// </summary>
    public void ElementChanged()
    {
        if (processingElement != null)
        {
            StartCoroutine(ElementSolutionCoroutine(processingElement));
        }
    }

    void Update()
    {

    }
}
