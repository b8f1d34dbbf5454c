using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// This solver checks each tile against its own correct connections in elData and rotates it one
/// Interaction at a time until it matches.
/// </summary>
public class PaidAtomicSolver : MonoBehaviour, IPuzzleSolver
{
    public Dictionary<IntID, ConnectionType[]> correctConnections;

    public List<IPuzzleElement> puzzleElements;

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
        puzzleElements = new List<IPuzzleElement>();

        // Tiles of type None or Underfined are never selected for auto-solving.
        for (int i = 0; i < _correctElementArray.Length; i++)
        {
            if (!(_correctElementArray[i].elementType.Contains(PuzzleElementType.None) || _correctElementArray[i].elementType.Contains(PuzzleElementType.Underfined)))
                {              
                    puzzleElements.Add(_correctElementArray[i]);
                }              
        }
    }

    /// <summary>
    /// Start solving element _puzzleElement
    /// or start solving random element
    /// </summary>
    /// <param name="_puzzleElement"></param>
    public void SolveElement(IPuzzleElement _puzzleElement)
    {
        SolveElement(_puzzleElement , 0f);
    }

    /// <summary>
    /// Start solving element _puzzleElement
    /// or start solving random element
    /// </summary>
    /// <param name="_puzzleElement"></param>
    public void SolveElement(IPuzzleElement _puzzleElement , float _delay )
    {
        // With null, the first wrong tile in list order is chosen. If every tile is already
        // correct, nothing starts.
        if (_puzzleElement == null)
        {
            _puzzleElement = SelectAnyWrongElement();

            if (_puzzleElement == null)
            {
                return;
            }
        }

        processingElement = _puzzleElement;
        delay = _delay;
        StartCoroutine(ElementSolutionCoroutine(processingElement));
    }

    /// <summary>
    /// Only indices present in correctConnections are compared, so the tile's connections must be
    /// at least as long.
    /// </summary>
    public bool IsElementCorrect(IPuzzleElement _puzzleElement )
    {
        bool result = true;

        ConnectionType[] correctElementArray = _puzzleElement.elData.correctConnections;

        for (int i = 0; i < correctElementArray.Length; i++)
        {
            if (correctElementArray[i] != _puzzleElement.connections[i])
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Each pass waits for the delay and then calls Interaction once. The answer event calls
    /// ElementChanged, which starts the next pass, and the loop ends when the tile matches. The
    /// single signedToEvent flag assumes only one tile is being solved at a time.
    /// </summary>
    public IEnumerator ElementSolutionCoroutine(IPuzzleElement _puzzleElement)
    {
        Debug.Log("Solving element: " + _puzzleElement.id.x + ", " + _puzzleElement.id.y );

        _solving = true;

        yield return new WaitForSeconds(delay);

        IFunctionComponent _elFunction = _puzzleElement.cTransform.gameObject.GetComponent<IFunctionComponent>();

        if (IsElementCorrect(_puzzleElement) == false)
        {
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

    /// <summary>
    /// Select any wrong element by posibirity
    /// </summary>
    /// <returns></returns>
    private IPuzzleElement SelectAnyWrongElement()
    {
        for (int i = 0; i < puzzleElements.Count; i++)
        {
            if (!IsElementCorrect(puzzleElements[i]))
            {
                return puzzleElements[i];
            }
        }
        
        return null;
    }
    
    void Update()
    {

    }
}
