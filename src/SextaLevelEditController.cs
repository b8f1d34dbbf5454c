using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Sexta Level Edit Controller. To attach to a camera
/// </summary>

public class SextaLevelEditController : MonoBehaviour, IPuzzleEditorMethods, ILevelPlayController<EditableElementAdapter>
{
    public float step = 1.27f;

    PuzzleData puzzleData;
    ISkinManager skinManager;

    IPuzzleElement[,] puzzleElementsMatrix;
    IPuzzleElement[] puzzleElements;

    EditableElementAdapter[] _elements;
    public EditableElementAdapter[] elements
    {
        get { return _elements; }
        set
        {
            _elements = value;
        }
    }

    Action _puzzleChageState;
    public Action puzzleChageState
    {
        get { return _puzzleChageState; }
        set
        {
            _puzzleChageState = value;
            
        }
    }

    #region interface methods

    /// <summary>
    /// Make all preliminary calculations, etc
    /// </summary>
    public void Initialize()
    {

    }

    /// <summary>
    /// calls every time when we set the controller active
    /// </summary>
    /// <param name="_dataForCreation"></param>
    /// <param name="_skinManager"></param>
    public void ActivateController(PuzzleData _dataForCreation, ISkinManager _skinManager)
    {
        puzzleData = _dataForCreation;
        skinManager = _skinManager;

        
        InstantiatePuzzle(puzzleData);
    }

    public float cellHeight;
    public float cellWidth;
    public float xOffset;
    public float yOffset;

    /// <summary>
    /// after we downloaded data we need to activate puzzle with this fucn
    /// _pzzleData - is initial boject we work with
    /// _skinManager - creates elements by request
    /// </summary>
    /// <param name="_puzzleData">data for generation</param>
    public void InstantiatePuzzle(PuzzleData _puzzleData)
    {
        //Destroy all
        var containerObject = GameObject.Find("PUZZLE CONTAINER");
        if (containerObject != null)
        {
            Destroy(containerObject);
        }
        //copy field type data
        IPuzzleElement[] generatedPuzzleElements = new IPuzzleElement[_puzzleData.puzzleElementData.Length];

        //copy expected puzzle size
        puzzleElementsMatrix = RestoreMatrix(new IntID(_puzzleData.puzzleDim[0], _puzzleData.puzzleDim[1]));

        //puzzle container
        GameObject puzzleContainer = new GameObject("PUZZLE CONTAINER");
        puzzleContainer.transform.position = Vector3.zero;


        //getting puzzle elements
        for (int i = 0; i < _puzzleData.puzzleElementData.Length; i++)
        {
            List<PuzzleElementType> elttype = _puzzleData.puzzleElementData[i].elementType;
            string skinKey = "random";
            GameObject elementPrefab = skinManager.GetElementPrefab(new ElementPrefabRequest(elttype, skinKey));
            if (elementPrefab != null)
            {
                //take into attention the field can be deformed
                int x = _puzzleData.puzzleElementData[i].id.x;
                int y = _puzzleData.puzzleElementData[i].id.y;

                GameObject newItem = Instantiate(elementPrefab);
                newItem.transform.SetParent(puzzleContainer.transform);
                

                //go hexagonal
                if (x % 2 < 0.1f)
                {
                    newItem.transform.localPosition = new Vector3( xOffset + x * cellWidth, y * cellHeight, 0);
                }
                else
                {
                    newItem.transform.localPosition = new Vector3( x * cellWidth, cellHeight / 2 + y * cellHeight, 0);
                }

                //get class
                IPuzzleElement element = newItem.GetComponent<IPuzzleElement>();
                //store elements in a matrix
                //================= default puzzle type
                puzzleElementsMatrix[_puzzleData.puzzleElementData[i].id.x, _puzzleData.puzzleElementData[i].id.y] = element;

                //Initialize ids and default connection for element
                puzzleElementsMatrix[_puzzleData.puzzleElementData[i].id.x, _puzzleData.puzzleElementData[i].id.y].InitializeElement(_puzzleData.puzzleElementData[i]);

                //store instantiated elements in a single array
                generatedPuzzleElements[i] = puzzleElementsMatrix[element.id.x, element.id.y];  
                
            }
            else
            {
                for (int j = 0; j < elttype.Count; j++)
                {
                    Debug.Log("NO KEY: " + i + " " + elttype[j]);
                }
            }
        }

        // An element with no prefab is left out, so the loops below see only built elements.
        generatedPuzzleElements = Array.FindAll(generatedPuzzleElements, e => e != null);
        puzzleElements = generatedPuzzleElements;

        // Indexed by column x, so the board supports at most 20 columns. Each value sinks the
        // column by that many cells: column 3 moves down by columnSinks[3] = 2 cell heights,
        // column 4 also by 2, column 5 by 3. Together with the half-cell offset for odd columns,
        // this slants the columns into a hex layout.
        int[] columnSinks = new int[]{0, 1, 1, 2, 2, 3, 3, 4,  4,5,  5,6,  6,7,  7,8,  8,9, 9,10 };

        for (int i = 0; i < generatedPuzzleElements.Length ; i++)
        {
            generatedPuzzleElements[i].cTransform.position += new Vector3(0,  -columnSinks[generatedPuzzleElements[i].id.x] * cellHeight, 0);
        }

        //set near refs (neighbours) to every element, as classes not ref, we cant do this automaticaly
        for (int i = 0; i < generatedPuzzleElements.Length; i++)
        {
            generatedPuzzleElements[i].neighbours = new IPuzzleElement[generatedPuzzleElements[i].nearId.Length];
            for (int j = 0; j < generatedPuzzleElements[i].neighbours.Length; j++)
            {
                generatedPuzzleElements[i].neighbours[j] = puzzleElementsMatrix[
                    generatedPuzzleElements[i].nearId[j].x,
                    generatedPuzzleElements[i].nearId[j].y];
            }
        }

        //Adjust rotation
        for (int i = 0; i < generatedPuzzleElements.Length; i++)
        {
            generatedPuzzleElements[i].AdjustRotation();
        }


        AttachAdapters(generatedPuzzleElements);

    }



    /// <summary>
    /// This overload is unused in this class and fills the matrix from element ids. Ids must lie
    /// inside _dimresions or the write throws.
    /// </summary>
    private IPuzzleElement[,] RestoreMatrix(IPuzzleElement[] _puzzleElements, IntID _dimresions)
    {
        IPuzzleElement[,] matrix = new IPuzzleElement[_dimresions.x, _dimresions.y];

        for (int i = 0; i < _puzzleElements.Length; i++)
        {
            matrix[_puzzleElements[i].id.x, _puzzleElements[i].id.y] = _puzzleElements[i];
        }

        return matrix;
    }

    private IPuzzleElement[,] RestoreMatrix(IntID _dimresions)
    {
        IPuzzleElement[,] matrix = new IPuzzleElement[_dimresions.x, _dimresions.y];
        return matrix;
    }

    /// <summary>
    /// Every adapter is created and given its controller first, and only then initialised. An
    /// adapter's Initialize can therefore rely on the whole elements array being populated.
    /// </summary>
    private void AttachAdapters(IPuzzleElement[] _rawElements)
    {
        Debug.Log("Attaching adapters");
        elements = new EditableElementAdapter[_rawElements.Length];

        for (int i = 0; i < _rawElements.Length; i++)
        {
            elements[i] = _rawElements[i].cTransform.gameObject.AddComponent<EditableElementAdapter>();
            elements[i].editController = this;
        }

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].Initialize(_rawElements[i], OnElementInteraction);
        }

    }

    public void OnFinishLevel(FinishLevelResults _results)
    {
    }
    #endregion

    #region events

    /// <summary>
    /// Charge is recomputed from scratch on every interaction, then every adapter refreshes its
    /// visuals against the new charge state.
    /// </summary>
    public void OnElementInteraction(EditableElementAdapter _element)
    {
        CheckNetworkConnectivity();

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].UpdateElement();
        }
    }

    /// <summary>
    /// Seeds are the only charge sources. Each flood starts with the seed as both sender and
    /// receiver.
    /// </summary>
    public void CheckNetworkConnectivity()
    {
        DisconnectAll();

        foreach (EditableElementAdapter el in elements)
        {
            if (el.element.elementType.Contains(PuzzleElementType.Seed))
            {
                SpreadCharge(el.element, el.element);
            }
        }
    }

    /// <summary>
    /// This resets every non-seed element, so a tile that lost its path to a seed is shown
    /// uncharged after the next spread.
    /// </summary>
    public void DisconnectAll()
    {
        foreach (EditableElementAdapter el in elements)
        {
            el.element.charged = false;

            if (el.element.elementType.Contains(PuzzleElementType.Seed))
            {
                el.element.charged = true;
            }
        }
    }

    /// <summary>
    /// spreads socket connects
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="receiver"></param>
    public void SpreadCharge(IPuzzleElement sender, IPuzzleElement receiver)
    {
        for (int i = 0; i < receiver.neighbours.Length; i++)
        {
            if (receiver.neighbours[i] != null)
            {
                // neighSideDict must hold an entry for every non-null neighbour id, otherwise the
                // lookup throws KeyNotFoundException.
                int receiverOutputNumber = receiver.neighSideDict[receiver.neighbours[i].id];

                //if this connection is Connected - we can charge it
                if (receiver.connections[receiverOutputNumber] == ConnectionType.Connected)
                {
                    // The opposite side is used as the neighbour's input index. This assumes the
                    // neighbour has the same side count as the receiver.
                    int receiverInputNumber = GetOtherSide(receiverOutputNumber, receiver.connections.Length);

                    //if neighbour conesction is Connected - we can charge it
                    if (receiver.neighbours[i].connections[receiverInputNumber] == ConnectionType.Connected)
                    {
                        //then get recurse while we meet end
                        //or ref to yourself :)
                        if (!receiver.neighbours[i].elementType.Contains(PuzzleElementType.Seed) && receiver.neighbours[i] != sender && receiver.neighbours[i].charged == false)
                        {
                            receiver.neighbours[i].charged = true;
                            SpreadCharge(receiver, receiver.neighbours[i]);
                        }
                    }

                }
            }

        }
    }

    #endregion

    #region editor functions

    /// <summary>
    /// Create connect item, destroy old one
    /// </summary>
    public void RedefineElement(PuzzleElementData _elementData)
    {
        //get current el
        IntID id = _elementData.id;
        GameObject source = puzzleElementsMatrix[id.x, id.y].cTransform.gameObject;

        //get puzzle container
        var puzzleContainer = GameObject.Find("PUZZLE CONTAINER");

        List<PuzzleElementType> elttype = _elementData.elementType;
        string skinKey = "random";
        GameObject elementPrefab = skinManager.GetElementPrefab(new ElementPrefabRequest(elttype, skinKey));

        if (elementPrefab != null)
        {
            GameObject newItem = GameObject.Instantiate(elementPrefab);
            newItem.transform.SetParent(puzzleContainer.transform);
            // The new tile takes the old one's place, which already holds the hex offsets and
            // column sinking from InstantiatePuzzle.
            newItem.transform.localPosition = source.transform.localPosition;
            IPuzzleElement element = newItem.GetComponent<IPuzzleElement>();
            element.InitializeElement(_elementData);


            //Hardcoded!!!!
            //if element data type was redefined we need to fix connection to immage
            AdjustConnectionToType(element);
            element.AdjustRotation();


            //because we restore background types
            EditableElementAdapter ad = newItem.AddComponent<EditableElementAdapter>();
            ad.Initialize(element, OnElementInteraction);
            ad.editController = this;          


            //do swap old el with a new one
            puzzleElementsMatrix[id.x, id.y] = element;

            // Both the matrix and the elements array must point at the new tile, or charging and
            // saving would use the old one.
            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i].element.id.x == id.x)
                {
                    if (elements[i].element.id.y == id.y)
                    {
                        elements[i] = ad;
                        puzzleElements[i] = element;
                    }
                }
            }

            GameObject.Destroy(source);

            //define neis for current element
            DefinePuzzleElementsNeighbours(puzzleElementsMatrix[id.x, id.y]);

            //define neis for neighs
            for (int i = 0; i < puzzleElementsMatrix[id.x, id.y].neighbours.Length; i++)
            {
                DefinePuzzleElementsNeighbours(puzzleElementsMatrix[id.x, id.y].neighbours[i]);
            }
        }
        else
        {
            for (int j = 0; j < elttype.Count; j++)
            {
                Debug.Log("NO KEY: " + elttype[j]);
            }
        }
    }

    /// <summary>
    /// Look for many near elements
    /// </summary>
    /// <param name="_element"></param>
    private void DefinePuzzleElementsNeighbours(IPuzzleElement _element)
    {
        // Hex links are the element's stored near ids, each on the side its stored dictionary gives.
        Dictionary<IntID, int> sides = _element.neighSideDict;
        _element.neighSideDict = new Dictionary<IntID, int>();

        List<IPuzzleElement> neighbours = new List<IPuzzleElement>();

        IntID[] nears = _element.nearId;

        for (int n = 0; n < nears.Length; n++)
        {
            if (nears[n].x < puzzleData.puzzleDim[0] && nears[n].y < puzzleData.puzzleDim[1])
            {
                if (nears[n].x >= 0 && nears[n].y >= 0)
                {
                    if (puzzleElementsMatrix[nears[n].x, nears[n].y] != null)
                    {
                        neighbours.Add(puzzleElementsMatrix[nears[n].x, nears[n].y]);
                        _element.neighSideDict.Add(nears[n], sides[nears[n]]);
                    }
                }

            }
        }

        IPuzzleElement[] neighbourArray = new IPuzzleElement[neighbours.Count];

        for (int i = 0; i < neighbourArray.Length; i++)
        {
            neighbourArray[i] = neighbours[i];
        }

        _element.neighbours = neighbourArray;
    }

    private void AdjustConnectionToType(IPuzzleElement _puzzleElement)
    {
        if (_puzzleElement.elementType.Contains(PuzzleElementType.L_type))
        {
            _puzzleElement.connections = new ConnectionType[]{
                    ConnectionType.Connected, ConnectionType.Connected, ConnectionType.None, ConnectionType.None
                };
        }
        else if (_puzzleElement.elementType.Contains(PuzzleElementType.T_type))
        {
            _puzzleElement.connections = new ConnectionType[]{
                    ConnectionType.None, ConnectionType.Connected, ConnectionType.Connected, ConnectionType.Connected
                };
        }
        else if (_puzzleElement.elementType.Contains(PuzzleElementType.I_type))
        {
            _puzzleElement.connections = new ConnectionType[]{
                    ConnectionType.Connected, ConnectionType.None, ConnectionType.Connected, ConnectionType.None
                };
        }
        else if (_puzzleElement.elementType.Contains(PuzzleElementType.DeadEnd_type))
        {
            _puzzleElement.connections = new ConnectionType[]{
                    ConnectionType.Connected, ConnectionType.None, ConnectionType.None, ConnectionType.None
                };
        }
    }

    /// <summary>
    /// for charge purpose we need to know only where other sides are
    /// 0 - 2
    /// 1 - 3
    /// 2 - 0
    /// 3 - 1
    /// this isnt true in hex situation
    /// </summary>
    /// <param name="_sideA"></param>
    /// <param name="_lengthB"></param>
    /// <returns></returns>
    private int GetOtherSide(int _sideA, int _lengthB)
    {
        // Worked example with 4 sides: side 1 gives 1 + 2 = 3, and side 3 gives 3 + 2 = 5, which
        // wraps to 1. The length is expected to be even.
        int result = _sideA + (_lengthB / 2);

        if (result >= _lengthB)
        {
            result -= _lengthB;
        }

        return result;
    }

    public PuzzleData GetPuzzleData()
    {
        // puzzleDim is shared by reference with the loaded data, not copied. Entries follow the
        // elements array order, which RedefineElement keeps stable.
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

    public IPuzzleElement[] GetPuzzleElementsArray()
    {
        return puzzleElements;      
    }
    #endregion

    #region editor debug stuff
    public IPuzzleElement _el;
    public IntID _elID;
    public bool showNeighbs;

    /// <summary>
    /// Setting showNeighbs in the inspector picks the tile at _elID. Its neighbour links are then
    /// drawn every frame until _el is cleared.
    /// </summary>
    public void Update()
    {
        if (showNeighbs)
        {
            showNeighbs = false;
            _el = puzzleElementsMatrix[_elID.x, _elID.y];
        }

        if (_el != null)
        {
            for (int i = 0; i < _el.neighbours.Length; i++)
            {
                Debug.DrawLine(_el.cTransform.position, _el.neighbours[i].cTransform.position, Color.red);
            }
        }
    }
    #endregion
}
