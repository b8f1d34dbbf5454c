/*
 * Builds an editable puzzle board from a PuzzleData, holds it in a grid, and recomputes which
 * tiles are charged whenever the board changes. ActivateController stores the data and skin
 * source, then calls InstantiatePuzzle. InstantiatePuzzle spawns one prefab per tile under a fresh
 * container, links neighbours, and wraps each tile in an EditableElementAdapter whose callback is
 * OnElementInteraction. That callback floods charge out from every Seed tile, refreshes every
 * adapter and raises puzzleChageState. RedefineElement swaps one tile in place and relinks the
 * tiles around it, and GetPuzzleData writes the adapters back into a new PuzzleData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelEditController : MonoBehaviour, IPuzzleEditorMethods, ILevelPlayController<EditableElementAdapter>
{
    /// <summary>
    /// Source data for the board; its puzzleDim also bounds neighbour lookups and sets tile offsets
    /// in RedefineElement.
    /// </summary>
    private PuzzleData puzzleData;
    /// <summary>
    /// Set only by ActivateController, so InstantiatePuzzle and RedefineElement need that call
    /// first.
    /// </summary>
    private ISkinManager skinManager;
    /// <summary>
    /// Grid indexed [x, y] by tile id; cells without a built tile stay null.
    /// </summary>
    private IPuzzleElement[,] puzzleElementsMatrix;
    /// <summary>
    /// Built tiles in the same order as elements, so index i in both arrays refers to the same
    /// tile.
    /// </summary>
    private IPuzzleElement[] puzzleElements;

    /// <summary>
    /// One adapter per built tile, index-aligned with puzzleElements; RedefineElement and
    /// GetPuzzleData rely on that alignment.
    /// </summary>
    private EditableElementAdapter[] _elements;
    public EditableElementAdapter[] elements { get { return _elements; } set { _elements = value; } }


    /// <summary>
    /// Raised at the end of every OnElementInteraction, after all adapters are refreshed.
    /// </summary>
    private System.Action _puzzleChageState;
    public System.Action puzzleChageState { get { return _puzzleChageState; } set { _puzzleChageState = value; } }




    /// <summary>
    /// Spacing between tile centres in world units, both when the board is built and when a tile is
    /// swapped.
    /// </summary>
    public float step = 1.27f;

    public void Initialize()
    {
    }

    public void ActivateController(PuzzleData _dataForCreation, ISkinManager _skinManager)
    {
        puzzleData = _dataForCreation;
        skinManager = _skinManager;
        InstantiatePuzzle(puzzleData);
    }

    public void InstantiatePuzzle(PuzzleData _puzzleData)
    {
        // The previous board is found by its container name and destroyed, and the new container
        // reuses that name, which RedefineElement looks up later.
        GameObject containerObject = GameObject.Find("PUZZLE CONTAINER");
        if (containerObject != null)
            Destroy(containerObject);

        IPuzzleElement[] _puzzleElements = new IPuzzleElement[_puzzleData.puzzleElementData.Length];
        puzzleElements = new IPuzzleElement[_puzzleData.puzzleElementData.Length];
        // The grid is sized from puzzleDim, so every tile id must lie within 0..dim-1 on both axes
        // or the writes below throw.
        puzzleElementsMatrix = RestoreMatrix(new IntID(_puzzleData.puzzleDim[0], _puzzleData.puzzleDim[1]));

        GameObject container = new GameObject("PUZZLE CONTAINER");
        container.transform.position = Vector3.zero;

        // Integer division sets the offset: with 5 columns, 5 / 2 = 2, so shiftX is -2.54 and
        // tiles run from -2.54 to 2.54; with 4 columns shiftX is also -2.54, giving -2.54 to 1.27.
        float shiftX = -step * (_puzzleData.puzzleDim[0] / 2);
        float shiftY = -step * (_puzzleData.puzzleDim[1] / 2);

        for (int i = 0; i < _puzzleData.puzzleElementData.Length; i++)
        {
            List<PuzzleElementType> _type = _puzzleData.puzzleElementData[i].elementType;
            string variant = "random";

            GameObject prefab = skinManager.GetElementPrefab(new ElementPrefabRequest(_type, variant));

            if (prefab != null)
            {
                GameObject copy = Instantiate(prefab);
                copy.transform.SetParent(container.transform);

                copy.transform.localPosition = new Vector3(shiftX + step * _puzzleData.puzzleElementData[i].id.x, shiftY + step * _puzzleData.puzzleElementData[i].id.y, 0);
                IPuzzleElement e = copy.GetComponent<IPuzzleElement>();
                e.elData = _puzzleData.puzzleElementData[i];


                puzzleElementsMatrix[_puzzleData.puzzleElementData[i].id.x, _puzzleData.puzzleElementData[i].id.y] = e;
                puzzleElementsMatrix[_puzzleData.puzzleElementData[i].id.x, _puzzleData.puzzleElementData[i].id.y].InitializeElement(_puzzleData.puzzleElementData[i]);

                // Index i in both arrays gets this tile; slots for tiles with no prefab stay null
                // until compacted.
                _puzzleElements[i] = puzzleElementsMatrix[e.id.x, e.id.y];
                puzzleElements[i] = puzzleElementsMatrix[e.id.x, e.id.y];
            }
            else
            {
                for (int v = 0; v < _type.Count; v++)
                    Debug.Log("NO KEY: " + i + " " + _type[v]);
            }
        }

        // A tile with no prefab is left out, so the loops below see only built tiles.
        _puzzleElements = System.Array.FindAll(_puzzleElements, e => e != null);
        puzzleElements = _puzzleElements;

        // Neighbours are linked only after every tile is in the grid, so a nearId pointing at a
        // later tile still resolves; an empty cell gives a null neighbour, which SpreadCharge
        // skips.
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

        // A null sender runs one connectivity pass on the fresh board, so charges and visuals are
        // set and puzzleChageState fires before any input.
        OnElementInteraction(null);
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
    /// Every adapter is created before any is initialised, so elements is fully filled when the
    /// first Initialize runs; each adapter gets this controller and OnElementInteraction.
    /// </summary>
    private void AttachAdapters(IPuzzleElement[] _rawElements)
    {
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


    /// <summary>
    /// The argument is not read; each interaction recomputes the whole board.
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
    /// Charge is rebuilt from scratch: DisconnectAll clears the flags, then each Seed marks its
    /// connected sides Out and floods outward. A tile ends up charged only if a chain of facing
    /// connected sides reaches it from some Seed.
    /// </summary>
    public void CheckNetworkConnectivity()
    {
        DisconnectAll();

        foreach (EditableElementAdapter e in elements)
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

                SpreadCharge(e.element, e.element);
            }
        }
    }

    /// <summary>
    /// Seeds count as charged at all times; every other tile starts uncharged before the flood
    /// fill.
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
    /// Depth-first fill. The step to a neighbour passes only if the receiver's side and the
    /// neighbour's facing side are both Connected, and the neighbour is not a Seed, not the sender
    /// and not yet charged. Marking it charged before recursing stops cycles, so each tile is
    /// entered at most once per pass.
    /// </summary>
    public void SpreadCharge(IPuzzleElement sender, IPuzzleElement receiver)
    {
        for (int i = 0; i < receiver.neighbours.Length; i++)
        {
            if (receiver.neighbours[i] != null)
            {
                // Throws if the neighbour's id has no entry, so neighSideDict must cover every
                // neighbour.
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
    /// Replaces the tile at _elementData.id with a newly spawned one of the new type. The cell must
    /// already hold a tile, because the old game object is read first. With no matching prefab only
    /// a log is written and the old tile stays.
    /// </summary>
    public void RedefineElement(PuzzleElementData _elementData)
    {
        IntID eLoc = _elementData.id;
        GameObject oldElement = puzzleElementsMatrix[eLoc.x, eLoc.y].cTransform.gameObject;


        GameObject containerObject = GameObject.Find("PUZZLE CONTAINER");



        float shiftX = -step * (puzzleData.puzzleDim[0] / 2);
        float shiftY = -step * (puzzleData.puzzleDim[1] / 2);

        List<PuzzleElementType> _type = _elementData.elementType;
        string variant = "random";

        GameObject prefab = skinManager.GetElementPrefab(new ElementPrefabRequest(_type, variant));

        if (prefab != null)
        {


            GameObject copy = Instantiate(prefab);
            copy.transform.SetParent(containerObject.transform);

            copy.transform.localPosition = new Vector3(shiftX + step * _elementData.id.x, shiftY + step * _elementData.id.y, 0);
            IPuzzleElement e = copy.GetComponent<IPuzzleElement>();

            e.InitializeElement(_elementData);
            // Connections are reset from the type before rotation, so the new tile starts from its
            // type's base pattern.
            AdjustConnectionToType(e);
            e.AdjustRotation();



            EditableElementAdapter a = copy.AddComponent<EditableElementAdapter>();
            a.Initialize(e, OnElementInteraction);
            a.editController = this;

            puzzleElementsMatrix[eLoc.x, eLoc.y] = e;

            // The swap happens at the index whose tile has the same id, keeping elements and
            // puzzleElements aligned.
            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i].element.id.x == eLoc.x)
                {
                    if (elements[i].element.id.y == eLoc.y)
                    {
                        elements[i] = a;
                        puzzleElements[i] = e;
                    }
                }
            }

            Destroy(oldElement);

             // The new tile gets fresh links, and each neighbour is relinked too, so their lists
             // and neighSideDict point at the new tile instead of the destroyed one.
             DefinePuzzleElementsNeighbours(puzzleElementsMatrix[eLoc.x, eLoc.y]);

            for (int b = 0; b < puzzleElementsMatrix[eLoc.x, eLoc.y].neighbours.Length; b++)
            {
                DefinePuzzleElementsNeighbours(puzzleElementsMatrix[eLoc.x, eLoc.y].neighbours[b]);
            }
        }
        else
        {
            for (int v = 0; v < _type.Count; v++)
                Debug.Log("NO KEY: " + _type[v]);
        }
    }

    /// <summary>
    /// Looks in a fixed order, y+1, x+1, y-1, x-1, and neighSideDict maps each found neighbour's id
    /// to that index 0-3, the same index SpreadCharge uses into connections. Out-of-range and empty
    /// cells are left out, so a corner tile gets at most two neighbours.
    /// </summary>
    private void DefinePuzzleElementsNeighbours(IPuzzleElement _element)
    {
        _element.neighSideDict = new Dictionary<IntID, int>();

        List<IPuzzleElement> list = new List<IPuzzleElement>();
        IntID loc = _element.id;
        IntID[] lookupArea = new IntID[4]
        {

                    new IntID(loc.x , loc.y + 1),
                    new IntID(loc.x + 1 , loc.y),
                    new IntID(loc.x , loc.y - 1),
                    new IntID(loc.x - 1 , loc.y),
        };

        for (int b = 0; b < 4; b++)
        {
            if (lookupArea[b].x < puzzleData.puzzleDim[0] && lookupArea[b].y < puzzleData.puzzleDim[1] && lookupArea[b].x >= 0 && lookupArea[b].y >= 0 && puzzleElementsMatrix[lookupArea[b].x, lookupArea[b].y] != null)
            {
                list.Add(puzzleElementsMatrix[lookupArea[b].x, lookupArea[b].y]);
                _element.neighSideDict.Add(lookupArea[b], b);
            }
        }
        IPuzzleElement[] neighbours = new IPuzzleElement[list.Count];

        for (int c = 0; c < neighbours.Length; c++)
        {
            neighbours[c] = list[c];
        }

        _element.neighbours = neighbours;
    }

    private void AdjustConnectionToType(IPuzzleElement _puzzleElement)
    {
        if (_puzzleElement.elementType.Contains(PuzzleElementType.L_type))
        {
            _puzzleElement.connections = new ConnectionType[]
            {
                ConnectionType.Connected,
                ConnectionType.Connected,
                ConnectionType.None,
                ConnectionType.None
            };
        }
        else if (_puzzleElement.elementType.Contains(PuzzleElementType.T_type))
        {
            _puzzleElement.connections = new ConnectionType[]
            {
                ConnectionType.None,
                ConnectionType.Connected,
                ConnectionType.Connected,
                ConnectionType.Connected
            };
        }
        else if (_puzzleElement.elementType.Contains(PuzzleElementType.I_type))
        {
            _puzzleElement.connections = new ConnectionType[]
            {
                ConnectionType.Connected,
                ConnectionType.None,
                ConnectionType.Connected,
                ConnectionType.None
            };
        }
        else if (_puzzleElement.elementType.Contains(PuzzleElementType.DeadEnd_type))
        {
            _puzzleElement.connections = new ConnectionType[]
            {
                ConnectionType.Connected,
                ConnectionType.None,
                ConnectionType.None,
                ConnectionType.None
            };
        }
    }

    /// <summary>
    /// Adds half the side count and wraps: with 4 sides, 1 gives 3 and 3 gives 5 - 4 = 1, so the
    /// x+1 side faces the x-1 side.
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
    /// One PuzzleElementData per adapter, in adapter order; tiles with no prefab were never built
    /// and are absent.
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
