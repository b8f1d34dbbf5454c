/*
 * Builds a playable puzzle board from a PuzzleData and recomputes which tiles are charged after
 * each interaction. ActivateController stores the data and skin manager, then calls
 * InstantiatePuzzle. InstantiatePuzzle spawns one prefab per tile under a fresh container, links
 * each tile to its nearId neighbours, adjusts rotation and attaches an EditableElementAdapter
 * whose callback is OnElementInteraction. Each interaction floods charge out from every Seed tile,
 * refreshes every adapter, then raises puzzleChageState. GetPuzzleData writes the current tiles
 * back into a new PuzzleData.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPlayController : MonoBehaviour, ILevelPlayController<EditableElementAdapter>
{
    private PuzzleData _puzzleData;
    public PuzzleData puzzleData { get { return _puzzleData; } set { _puzzleData = value; } }



    private ISkinManager _skinManager;
    public ISkinManager skinManager { get { return _skinManager; } set { _skinManager = value; } }

    /// <summary>
    /// Grid indexed [x, y] by tile id, null where no tile was built.
    /// </summary>
    private IPuzzleElement[,] _puzzleElementsMatrix;
    public IPuzzleElement[,] puzzleElementsMatrix { get { return _puzzleElementsMatrix; } set { _puzzleElementsMatrix = value; } }

    /// <summary>
    /// Built tiles, index-aligned with elements.
    /// </summary>
    private IPuzzleElement[] _puzzleElements;
    public IPuzzleElement[] puzzleElements { get { return _puzzleElements; } set { _puzzleElements = value; } }

    private EditableElementAdapter[] _elements;
    public EditableElementAdapter[] elements { get { return _elements; } set { _elements = value; } }


    /// <summary>
    /// Raised after every interaction, once all adapters are refreshed.
    /// </summary>
    private System.Action _puzzleChageState;
    public System.Action puzzleChageState { get { return _puzzleChageState; } set { _puzzleChageState = value; } }



    public void Initialize()
    {
    }

    /// <summary>
    /// Both fields are set before building, because InstantiatePuzzle reads skinManager through the
    /// property.
    /// </summary>
    public void ActivateController(PuzzleData _dataForCreation, ISkinManager _skinManager)
    {
        _puzzleData = _dataForCreation;
        this._skinManager = _skinManager;
        InstantiatePuzzle(puzzleData);
    }

    public void InstantiatePuzzle(PuzzleData _puzzleData)
    {
        // Any previous board is found by container name and destroyed, then a new container with
        // the same name is made.
        GameObject containerObject = GameObject.Find("PUZZLE CONTAINER");
        if (containerObject != null)
            Destroy(containerObject);

        IPuzzleElement[] _puzzleElements = new IPuzzleElement[_puzzleData.puzzleElementData.Length];
        puzzleElements = new IPuzzleElement[_puzzleData.puzzleElementData.Length];
        // Sized from puzzleDim, so each tile id must lie within the grid bounds or the writes
        // below throw.
        puzzleElementsMatrix = RestoreMatrix(new IntID(_puzzleData.puzzleDim[0], _puzzleData.puzzleDim[1]));

        GameObject container = new GameObject("PUZZLE CONTAINER");
        container.transform.position = Vector3.zero;

        float CELL_SIZE = 1.27f;
        // Integer division: 5 columns give 5 / 2 = 2 and shiftX = -2.54, placing tiles from -2.54
        // to 2.54 around the origin.
        float shiftX = -CELL_SIZE * (_puzzleData.puzzleDim[0] / 2);
        float shiftY = -CELL_SIZE * (_puzzleData.puzzleDim[1] / 2);

        for (int i = 0; i < _puzzleData.puzzleElementData.Length; i++)
        {

            List<PuzzleElementType> _type = _puzzleData.puzzleElementData[i].elementType;
            string variant = "random";

            GameObject prefab = skinManager.GetElementPrefab(new ElementPrefabRequest(_type, variant));

            if (prefab != null)
            {
                GameObject copy = Instantiate(prefab);
                copy.transform.SetParent(container.transform);

                copy.transform.localPosition = new Vector3(shiftX + CELL_SIZE * _puzzleData.puzzleElementData[i].id.x, shiftY + CELL_SIZE * _puzzleData.puzzleElementData[i].id.y, 0);
                IPuzzleElement e = copy.GetComponent<IPuzzleElement>();


                puzzleElementsMatrix[_puzzleData.puzzleElementData[i].id.x, _puzzleData.puzzleElementData[i].id.y] = e;
                puzzleElementsMatrix[_puzzleData.puzzleElementData[i].id.x, _puzzleData.puzzleElementData[i].id.y].InitializeElement(_puzzleData.puzzleElementData[i]);

                _puzzleElements[i] = puzzleElementsMatrix[e.id.x, e.id.y];
                puzzleElements[i] = puzzleElementsMatrix[e.id.x, e.id.y];
            }
            else
            {
                // A missing prefab leaves a null slot, which is dropped below.
                for (int v = 0; v < _type.Count; v++)
                    Debug.Log("NO KEY: " + i +" "+ _type[v]);
            }
        }

        // A tile with no prefab is left out, so the loops below see only built tiles.
        _puzzleElements = System.Array.FindAll(_puzzleElements, e => e != null);
        puzzleElements = _puzzleElements;

        // Linking runs after every tile is in the grid, so forward references resolve; empty cells
        // give null neighbours, which SpreadCharge skips.
        for (int i = 0; i < _puzzleElements.Length; i++)
        {
            _puzzleElements[i].neighbours = new IPuzzleElement[_puzzleElements[i].nearId.Length];
            for (int a = 0; a < _puzzleElements[i].neighbours.Length; a++)
            {
                _puzzleElements[i].neighbours[a] = puzzleElementsMatrix[_puzzleElements[i].nearId[a].x, _puzzleElements[i].nearId[a].y];
            }
        }

        for (int i = 0; i < _puzzleElements.Length; i++)
        {
            _puzzleElements[i].AdjustRotation();
        }


        AttachAdapters(_puzzleElements);
    }


    private IPuzzleElement[,] RestoreMatrix(IPuzzleElement[] _puzzleElements, IntID _dimresions)
    {
        IPuzzleElement[,] output = new IPuzzleElement[_dimresions.x, _dimresions.y];

        for (int i = 0; i < _puzzleElements.Length; i++)
        {
            output[_puzzleElements[i].id.x, _puzzleElements[i].id.y] = _puzzleElements[i];
        }

        return output;
    }
    private IPuzzleElement[,] RestoreMatrix(IntID _dimresions)
    {
        IPuzzleElement[,] output = new IPuzzleElement[_dimresions.x, _dimresions.y];



        return output;
    }

    /// <summary>
    /// All adapters exist before any is initialised; each then receives its tile and
    /// OnElementInteraction.
    /// </summary>
    private void AttachAdapters(IPuzzleElement[] _rawElements)
    {
        elements = new EditableElementAdapter[_rawElements.Length];

        for (int i = 0; i < _rawElements.Length; i++)
        {
            elements[i] = _rawElements[i].cTransform.gameObject.AddComponent<EditableElementAdapter>();
        }

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].Initialize(_rawElements[i], OnElementInteraction);
        }

    }

    public void OnFinishLevel(FinishLevelResults _results)
    {



    }




    /// <summary>
    /// The argument is not read; the whole board is recomputed whichever adapter called.
    /// </summary>
    public void OnElementInteraction(EditableElementAdapter _element)
    {
        CheckNetworkConnectivity();

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].UpdateElement();
        }

        if (puzzleChageState != null)
            puzzleChageState();
    }

    /// <summary>
    /// DisconnectAll resets the flags first. Each Seed then sets a side's charge to Out where that
    /// side is Connected and None elsewhere, and floods charge through SpreadCharge.
    /// </summary>
    public void CheckNetworkConnectivity()
    {
        DisconnectAll();

        foreach(EditableElementAdapter e in elements)
        {
            if (e.element.elementType.Contains(PuzzleElementType.Seed))
            {
                for (int a = 0; a < e.element.charges.Length; a++)
                {
                    if (e.element.connections[a] == ConnectionType.Connected)
                        e.element.charges[a] = ChargeType.Out;
                    else
                        e.element.charges[a] = ChargeType.None;
                }
                
                SpreadCharge(e.element,e.element);
            }
        }
    }

    /// <summary>
    /// Seeds stay charged; all other tiles restart uncharged for each pass.
    /// </summary>
    public void DisconnectAll()
    {
        foreach (EditableElementAdapter e in elements)
        {
            e.element.charged = false;

            if (e.element.elementType.Contains(PuzzleElementType.Seed))
            {
                e.element.charged = true;
            }
        }
    }
    /// <summary>
    /// Depth-first fill: a neighbour is charged and entered only when the receiver's side and the
    /// neighbour's facing side are both Connected. It must also not be a Seed, the sender or
    /// already charged. The charged check limits each tile to one visit per pass, so loops in the
    /// network end.
    /// </summary>
    public void SpreadCharge(IPuzzleElement sender, IPuzzleElement receiver)
    {
        for (int i = 0; i < receiver.neighbours.Length; i++)
        {
            if (receiver.neighbours[i] != null)
            {
                // neighSideDict must hold an entry for each neighbour's id, or this lookup throws.
                int side = receiver.neighSideDict[receiver.neighbours[i].id];

                if (receiver.connections[side] == ConnectionType.Connected)
                {                    
                    int otherSide = GetOtherSide(side, receiver.connections.Length);

                    if (receiver.neighbours[i].connections[otherSide] == ConnectionType.Connected && !receiver.neighbours[i].elementType.Contains(PuzzleElementType.Seed) && receiver.neighbours[i] != sender && receiver.neighbours[i].charged == false)
                    {
                        receiver.neighbours[i].charged = true;
                        SpreadCharge(receiver, receiver.neighbours[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the facing side by a half turn with wrap: with 4 sides, 0 gives 2 and 2 gives 4 - 4 =
    /// 0.
    /// </summary>
    private int GetOtherSide(int _sideA, int _lengthB)
    {
        int otherSide = _sideA + _lengthB / 2;
        if (otherSide >= _lengthB)
        {
            otherSide -= _lengthB;
        }
        return otherSide;
    }



    /// <summary>
    /// One PuzzleElementData per adapter in adapter order; tiles with no prefab were never built
    /// and are left out.
    /// </summary>
    public PuzzleData GetPuzzleData()
    {
        PuzzleData result = new PuzzleData();
        result.puzzleDim = puzzleData.puzzleDim;
        result.puzzleElementData = new PuzzleElementData[elements.Length];

        for (int i = 0; i < elements.Length; i++)
        {
            result.puzzleElementData[i] = new PuzzleElementData();
            result.puzzleElementData[i].SaveData(elements[i].element, "default");
        }

        return result;
    }

    /// <summary>
    /// Returns the controller's own array, not a copy.
    /// </summary>
    public IPuzzleElement[] GetPuzzleElementsArray()
    {
        return puzzleElements;
    }
}
