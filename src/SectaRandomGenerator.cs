/*
 * Generates a random six-sided puzzle on a skewed grid by growing connection trees from seed
 * cells. CreatePuzzle builds a width×height grid of six-sided elements keyed by (x, y) and links
 * each one to neighbours inside a diagonal band of valid cells. It then resets the growth state,
 * places the seeds and starts GrowSeeds as a coroutine. Each growth pass lets ready elements
 * connect their open sides to undefined neighbours near the first seed, and newly defined cells
 * join the ready list. The coroutine then appends every cell, saves all elements into the
 * PuzzleData and calls the stored callback, frames after CreatePuzzle returns. Update offers an
 * inspector lookup of single elements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class SectaRandomGenerator : MonoBehaviour, IPuzzleCreator
{
    private PuzzleData puzzleData;
    /// <summary>
    /// Grid lookup by id, used for neighbour search, seeding, distance checks and the inspector
    /// request.
    /// </summary>
    private Dictionary<IntID, NonMonoSextaPuzzleElement> elementsDict = null;
    private List<NonMonoSextaPuzzleElement> elementsArray = null;
    private ISkinManager skinManager;

    /// <summary>
    /// Stored by CreatePuzzle and invoked at the end of GrowSeeds with the finished data.
    /// </summary>
    private Action <PuzzleData> answer = null;

    /// <summary>
    /// Counts growth passes; growth stops when it reaches iterationNum.
    /// </summary>
    public int treeGrowthNo = 0;
    /// <summary>
    /// Index in readyElements where the next growth pass starts.
    /// </summary>
    private int readyPlatesProcessed = 0;

    public List<NonMonoSextaPuzzleElement> readyElements;
    /// <summary>
    /// Ids of the placed seeds; the first one is the centre for the distance limit.
    /// </summary>
    public List<IntID> seedsIDsList;

    public int iterationNum = 5;

    public int boardWidth;
    public int boardHeight;

    public float sidesize = 1.27f;

    public int seedNum;

    /// <summary>
    /// Halved in place by FormLimitationArray on every CreatePuzzle.
    /// </summary>
    public int[] testInts = new int[10] {0,1,2,3,4,5,6,7,8,9};

    /// <summary>
    /// Inspector lookup: set requestId, then requestEl, and Update fills requestElement.
    /// </summary>
    public NonMonoSextaPuzzleElement requestElement;
    public IntID requestId;
    public bool requestEl;

    public void CreatePuzzle(PuzzleData _puzzleData, Action<PuzzleData> _answer)
    {
        puzzleData = _puzzleData;
        answer = _answer;

        // The matrix is indexed [x, y], so in the loops below j is the column and i the row.
        NonMonoSextaPuzzleElement[,] matrix = new NonMonoSextaPuzzleElement[_puzzleData.puzzleDim[0], _puzzleData.puzzleDim[1]];
        elementsArray = new List<NonMonoSextaPuzzleElement>();
        elementsDict = new Dictionary<IntID, NonMonoSextaPuzzleElement>();

        seedsIDsList = new List<IntID>();

        boardWidth = _puzzleData.puzzleDim[0];
        boardHeight = _puzzleData.puzzleDim[1];

        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                NonMonoSextaPuzzleElement element = new NonMonoSextaPuzzleElement();

                matrix[j, i] = element;

                element.id = new IntID(j, i);

                element.elementType = new List<PuzzleElementType>();
                // Each cell starts as Underfined with six-slot connection and charge arrays.
                element.elementType.Add(PuzzleElementType.Underfined);
                element.connections = new ConnectionType[6];
                element.charges = new ChargeType[6];

                elementsDict.Add(element.id, element);
                elementsArray.Add(element);

                // Names cells by id; for example, (3,5) becomes "element 3_5".
                element.name = "element " + element.id.x + "_" + element.id.y;
            }
        }

        //Ищем соседей этих ячеек и заносим информацию о них в качестве указателей в объекты ячеек
        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                // Neighbours are resolved after every cell exists, because the lookup needs the
                // full dictionary.
                matrix[j, i].neighbours = DefineNeigbours(matrix[j, i], elementsDict, _puzzleData.puzzleDim);
            }
        }

        // Resets the ready list and the growth counters before seeding, since SetSeeds checks it
        // for row and column clashes and GrowSeeds starts from the counters.
        readyElements = new List<NonMonoSextaPuzzleElement>();
        treeGrowthNo = 0;
        readyPlatesProcessed = 0;

        SetSeeds(seedNum);
        StartCoroutine(GrowSeeds());

        // Runs as soon as the coroutine reaches its first yield, long before growth finishes.
        FormLimitationArray();
    }

    private void SetSeeds(int _num) {
        for (int i = 0; i < _num; i++) {
            // Range excludes its maximum, so x runs from 0 to width-2 and y from 0 to height-2
            // before the band correction below.
            int x = UnityEngine.Random.Range(0, puzzleData.puzzleDim[0] - 1);
            int y = UnityEngine.Random.Range(0, puzzleData.puzzleDim[1] - 1);

                // Moves low rows up into the band. With x=4 and y=1, 1 ≤ 2, so y becomes 3.
                if (y <= x / 2) {
                    y += x / 2;
                }
                // Moves rows above the band's top edge down. With height 8 and x=0, the edge is 8
                // - 4 = 4, so y=5 becomes 1.
                if (y > puzzleData.puzzleDim[1] - (puzzleData.puzzleDim[1] - x) / 2) {
                    y -= puzzleData.puzzleDim[1] - (puzzleData.puzzleDim[1] - x) / 2;
                }

                bool canAddSeed = true;
                // A candidate that shares a row or column with any ready element is dropped, not
                // retried, so fewer than seedNum seeds may be placed.
                for (int j = 0; j < readyElements.Count; j++) {
                    if (readyElements[j].id.x == x || readyElements[j].id.y == y) {
                        canAddSeed = false;
                        break;
                    }
                }
            if (canAddSeed) {
                IntID id = new IntID(x, y);
                NonMonoSextaPuzzleElement seedElement = elementsDict[id];
                // Every seed gets the same pattern: sides 0, 2, 3 and 4 are connected outputs and
                // sides 1 and 5 are empty. This matches the s4_0234 type set below.
                seedElement.charges = new ChargeType[6] { ChargeType.Out, ChargeType.None, ChargeType.Out, ChargeType.Out, ChargeType.Out, ChargeType.None };
                seedElement.connections = new ConnectionType[6] { ConnectionType.Connected, ConnectionType.None, ConnectionType.Connected, ConnectionType.Connected, ConnectionType.Connected, ConnectionType.None, };

                seedElement.defined = true;
                // The first entry replaces Underfined, and Seed is added as a second tag.
                seedElement.elementType[0] = PuzzleElementType.s4_0234; //seed_type
                seedElement.elementType.Add(PuzzleElementType.Seed);
                seedElement.DefinePlateType(string.Empty);
                readyElements.Add(seedElement);
                seedsIDsList.Add(seedElement.id);
            }
        }
    }

    public IEnumerator GrowSeeds() {
        while (treeGrowthNo < iterationNum) {
            // The count is taken before the pass, so elements added during this pass wait for the
            // next one.
            int rep = readyElements.Count;

            for (int i = readyPlatesProcessed; i < rep; i++) {

                // Dead-end single-connection cells are skipped without advancing
                // readyPlatesProcessed.
                if (readyElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type) && readyElements[i].elementType.Contains(PuzzleElementType.s1_0)) {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                // First defines neighbours through this element's connected sides, so the scan
                // below can queue them.
                ProcessNeighbours(readyElements[i]);

                // Random start for a wrap-around scan. With 6 neighbours the offset is 0–4, and
                // offset 4 visits 4, 5, 0, 1, 2, 3.
                int offset = UnityEngine.Random.Range(0, readyElements[i].neighbours.Length - 1);

                for (int j = 0; j < readyElements[i].neighbours.Length; j++) {
                    int chosen = j + offset;
                    if (chosen >= readyElements[i].neighbours.Length) {
                        chosen -= readyElements[i].neighbours.Length;
                    }
                    int mySide = readyElements[i].neighSideDict[readyElements[i].neighbours[chosen].id];
                    int oppDir = OtherSide(mySide);

                    NonMonoSextaPuzzleElement _newCandidate = readyElements[i].neighbours[chosen] as NonMonoSextaPuzzleElement;

                    // Only defined neighbours join the queue, and the Contains check keeps each
                    // element in the list once.
                    if (!readyElements.Contains(_newCandidate) && _newCandidate.defined) {
                        readyElements.Add(_newCandidate);
                    }
                }

                readyPlatesProcessed++;
                yield return new WaitForEndOfFrame();
            }

            // While the processed count stays within the number of cells, every pass counts toward
            // iterationNum.
            if (readyPlatesProcessed <= elementsArray.Count) {
                treeGrowthNo += 1;
            }

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        ++treeGrowthNo;
        {
            // Appends every cell that growth never reached, including cells outside the band, so
            // the saved data has width×height entries.
            for (int i = 0; i < elementsArray.Count; i++) {
                if (!readyElements.Contains(elementsArray[i])) {
                    readyElements.Add(elementsArray[i]);
                }
            }
        }

        puzzleData.puzzleElementData = new PuzzleElementData[readyElements.Count];

        for (int i = 0; i < readyElements.Count; i++) {
            puzzleData.puzzleElementData[i] = new PuzzleElementData();
            // Cells that are still Underfined are saved as None.
            if (readyElements[i].elementType.Contains(PuzzleElementType.Underfined)) {
                readyElements[i].elementType = new List<PuzzleElementType> { PuzzleElementType.None };
            }

            puzzleData.puzzleElementData[i].SaveData(readyElements[i], "default");
        }

        answer(puzzleData);
    }

    private NonMonoSextaPuzzleElement[] DefineNeigbours(NonMonoSextaPuzzleElement _element, Dictionary<IntID, NonMonoSextaPuzzleElement> _dict, int[] _dimensions) {
        _element.neighSideDict = new Dictionary<IntID, int>();


        List<NonMonoSextaPuzzleElement> _potentialNeighbours = new List<NonMonoSextaPuzzleElement>();

        
        IntID _id = _element.id;
        // Side indices follow the lookup order: 0 = (x, y+1), 1 = (x+1, y+1), 2 = (x+1, y), 3 =
        // (x, y-1), 4 = (x-1, y-1), 5 = (x-1, y). Opposite sides differ by three.
        IntID[] _lookupArea = new IntID[6] {
            new IntID(_id.x, _id.y + 1),
            new IntID(_id.x + 1, _id.y + 1),
            new IntID(_id.x + 1, _id.y),
            new IntID(_id.x, _id.y - 1),
            new IntID(_id.x - 1, _id.y - 1),
            new IntID(_id.x - 1, _id.y)
        };
        for (int i = 0; i < 6; i++) {
            // Keeps only ids inside the band x/2 < y ≤ H - (H - x)/2, using integer division. With
            // height 8, column 4 allows y 3–6 and column 0 allows y 1–4.
            if (_dict.ContainsKey(_lookupArea[i]) && _lookupArea[i].y > _lookupArea[i].x / 2 && _lookupArea[i].y <= puzzleData.puzzleDim[1] - (puzzleData.puzzleDim[1] - _lookupArea[i].x) / 2) {
                _potentialNeighbours.Add(_dict[_lookupArea[i]]);
                _element.neighSideDict.Add(_lookupArea[i], i);
            }
        }
        NonMonoSextaPuzzleElement[] validNeighbours = new NonMonoSextaPuzzleElement[_potentialNeighbours.Count];

        // Parallel to the returned array: entry i holds neighbour i's id and the side it lies on.
        _element.nearId = new IntID[_potentialNeighbours.Count];
        _element._nearIdsSides = new int[_potentialNeighbours.Count];

        for (int i = 0; i < validNeighbours.Length; i++) {
            validNeighbours[i] = _potentialNeighbours[i];
            _element.nearId[i] = _potentialNeighbours[i].id;
            _element._nearIdsSides[i] = _element.neighSideDict[_element.nearId[i]];
        }

        return validNeighbours;
    }

    private void ProcessNeighbours(NonMonoSextaPuzzleElement predecessor) {

        // InPort cells do not extend the tree.
        if (predecessor.elementType.Contains(PuzzleElementType.InPort_type)) return;

        int offset = UnityEngine.Random.Range(0, predecessor.neighbours.Length - 1);
        Debug.Log("Offset is: " + offset);
        for (int i = 0; i < predecessor.neighbours.Length; i++) {

            int chosen = i + offset;
            if (chosen >= predecessor.neighbours.Length) {
                chosen -= predecessor.neighbours.Length;
            }
            int mySide = predecessor.neighSideDict[predecessor.neighbours[chosen].id];
            int oppDir = OtherSide(mySide);

            if (predecessor.neighbours[chosen] == null) continue; //Пустая ячейка

            // Only sides already marked Connected on the predecessor can extend the tree.
            if (predecessor.connections[mySide] != ConnectionType.Connected) continue; //Мы не соединены с указанным элементом

            if (predecessor.elementType.Contains(PuzzleElementType.DeadEnd_type) && predecessor.elementType.Contains(PuzzleElementType.s1_0)) continue; //PREDECESSOR DEADEND s1_0

            NonMonoSextaPuzzleElement _element = predecessor.neighbours[chosen] as NonMonoSextaPuzzleElement;

            // Defined neighbours are left unchanged, so each cell belongs to the first element
            // that reaches it.
            if (!_element.defined) {
                // Euclidean distance on grid ids from the first seed; cells farther than 8 stay
                // undefined.
                float distance = DistanceFromCenter(elementsDict[seedsIDsList[0]], _element);
                float rand = UnityEngine.Random.Range(0f, 1f);
                if (distance <= 8f) {
                    // Both ends are written, so the link goes out of the predecessor and into the
                    // new cell on the opposite side.
                    predecessor.connections[mySide] = ConnectionType.Connected;
                    predecessor.charges[mySide] = ChargeType.Out;
                    _element.charges[oppDir] = ChargeType.In;
                    _element.connections[oppDir] = ConnectionType.Connected;
                    // About 80% of new cells get SetupTiers(2) and the rest SetupTiers(1).
                    if (rand < 0.8f) {
                        _element.SetupTiers(2);
                    }
                    else if (rand >= 0.8f) {
                        _element.SetupTiers(1);
                    }
                    
                    _element.defined = true;
                }
            }
        }
    }

    /// <summary>
    /// Gives the opposite side on a six-sided cell. For example, 4 → 7 → 1, which pairs 0 with 3, 1
    /// with 4 and 2 with 5.
    /// </summary>
    private int OtherSide(int i) {
        i += 3;
        if (i >= 6) {
            i -= 6;
        }
        return i;
    }

    private float DistanceFromCenter(NonMonoSextaPuzzleElement _elementA, NonMonoSextaPuzzleElement _elementB) {
        return Vector2.Distance(new Vector2(_elementA.id.x, _elementA.id.y), new Vector2(_elementB.id.x, _elementB.id.y));
    }

    public void CutNeedlessTies() {
        // Uncharged cells are converted first, then each non-seed cell's tier is trimmed; seeds
        // stay as placed.
        EliminateUnchargedElements();
        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                NonMonoSextaPuzzleElement _element = elementsDict[new IntID(j, i)];
                if (!seedsIDsList.Contains(_element.id)) {
                    _element.CutTierIfNotNeeded();
                }
            }
        }
    }

    public void EliminateUnchargedElements() {
        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                NonMonoSextaPuzzleElement _element = elementsDict[new IntID(j, i)];
                // Seeds and cells that are already None are not examined.
                if (!seedsIDsList.Contains(_element.id) && !_element.elementType.Contains(PuzzleElementType.None)) {
                    _element.TransformToNoneIfUncharged();
                }
            }
        }
    }

    private void FormLimitationArray() {
        // Integer halving in place. On the first call 0..9 becomes 0,0,1,1,2,2,3,3,4,4, and each
        // later call halves the values again.
        for (int i = 0; i < testInts.Length; i++) {
            testInts[i] /= 2;
        }
    }

    public void Update() {
        if (requestEl) {
            // The flag is cleared first, so each request is served once. The indexer throws
            // KeyNotFoundException for an id that is not on the grid.
            requestEl = false;
            requestElement = elementsDict[requestId];
        }
    }
}
