/*
 * Generates a random square-cell puzzle by growing connection trees out from seed cells.
 * CreatePuzzle builds a width×height grid of four-sided elements keyed by (x, y), links each one
 * to its neighbours on the board, places the seeds and starts GrowSeeds as a coroutine. Each
 * growth pass lets ready elements connect their open sides to undefined neighbours near the first
 * seed, and newly defined cells join the ready list. The coroutine then prunes uncharged cells,
 * appends every cell, saves all elements into the PuzzleData and calls the stored callback.
 * GrowSeeds waits a frame per element, so the callback fires frames after CreatePuzzle returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class RandomPuzzleCreator : MonoBehaviour, IPuzzleCreator
{
    private PuzzleData puzzleData;
    /// <summary>
    /// Grid lookup by id, filled in CreatePuzzle and read by the neighbour search, seeding and
    /// pruning.
    /// </summary>
    private Dictionary<IntID, NonMonoSquarePuzzleElement> elementsDict = null;
    /// <summary>
    /// All cells in row order: y in the outer loop, x in the inner loop.
    /// </summary>
    private List<NonMonoSquarePuzzleElement> elementsArray = null;
    private ISkinManager skinManager;

    /// <summary>
    /// Stored by CreatePuzzle and invoked at the end of GrowSeeds with the finished data.
    /// </summary>
    private Action < PuzzleData > answer = null;

    /// <summary>
    /// Counts growth passes; GrowSeeds stops growing once it reaches iterationNum.
    /// </summary>
    public int treeGrowthNo = 0;
    /// <summary>
    /// Index in readyElements where the next growth pass starts.
    /// </summary>
    private int readyPlatesProcessed = 0;

    /// <summary>
    /// Defined cells queued for growth, with seeds first; by the end of generation it holds every
    /// cell.
    /// </summary>
    public List<NonMonoSquarePuzzleElement> readyElements;
    /// <summary>
    /// Ids of the placed seeds. The first one is the centre for the distance limit, and seeds are
    /// skipped during pruning.
    /// </summary>
    public List<IntID> seedsIDsList;

    public int iterationNum = 5;

    public int boardWidth;
    public int boardHeight;

    public float sidesize;

    public int seedNum;
    

    public void CreatePuzzle(PuzzleData _puzzleData, Action<PuzzleData> _answer)
    {
        puzzleData = _puzzleData;
        answer = _answer;

        // The matrix is indexed [x, y], so in the loops below j is the column and i the row.
        NonMonoSquarePuzzleElement[,] matrix = new NonMonoSquarePuzzleElement[_puzzleData.puzzleDim[0], _puzzleData.puzzleDim[1]];
        elementsArray = new List<NonMonoSquarePuzzleElement>();
        elementsDict = new Dictionary<IntID, NonMonoSquarePuzzleElement>();

        seedsIDsList = new List<IntID>();

        boardWidth = _puzzleData.puzzleDim[0];
        boardHeight = _puzzleData.puzzleDim[1];

        //Создаём квадратные ячейки и заносим их во внутренние индексируемые массивы
        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                NonMonoSquarePuzzleElement element = new NonMonoSquarePuzzleElement();

                matrix[j, i] = element;

                element.id = new IntID(j, i);

                element.elementType = new List<PuzzleElementType>();
                // Each cell starts as Underfined with four-slot connection and charge arrays; only
                // seeds and grown cells are changed from this state.
                element.elementType.Add(PuzzleElementType.Underfined);
                element.connections = new ConnectionType[4];
                element.charges = new ChargeType[4];

                elementsDict.Add(element.id, element);
                elementsArray.Add(element);
            }
        }

        //Ищем соседей этих ячеек и заносим информацию о них в качестве указателей в объекты ячеек
        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                // Neighbours are resolved only after every cell exists, because the lookup needs
                // the full dictionary.
                matrix[j, i].neighbours = DefineNeigbours(matrix[j, i], elementsDict, _puzzleData.puzzleDim);
            }
        }

        // The seed count comes from the config at the user's achieved level, not from the board
        // size.
        SetSeeds(HubUserInfoManager.inst.puzzleConfigs[(HubUserInfoManager.inst.userData._levelAchieved)].startHubsCount);
        StartCoroutine(GrowSeeds());
    }

    private void SetSeeds(int _num) {
        for (int i = 0; i < _num; i++) {
            // Range excludes its maximum, so x runs from 1 to width-3 and y from 1 to height-3. On
            // a 9×8 board that is x 1–6 and y 1–5, which keeps seeds off the edge rows and
            // columns.
            int x = UnityEngine.Random.Range(1, puzzleData.puzzleDim[0] - 2);
            int y = UnityEngine.Random.Range(1, puzzleData.puzzleDim[1] - 2);
            bool canAddSeed = true;
            // A candidate that shares a row or column with any ready element is dropped, not
            // retried, so fewer than _num seeds may be placed.
            for (int j = 0; j < readyElements.Count; j++) {
                if (readyElements[j].id.x == x || readyElements[j].id.y == y) {
                    canAddSeed = false;
                    break;
                }
            }
            if (canAddSeed) {
                IntID id = new IntID(x, y);
                int rand = UnityEngine.Random.Range(0, 3);
                NonMonoSquarePuzzleElement seedElement = elementsDict[id];
                seedElement.charges = new ChargeType[4] {ChargeType.None, ChargeType.None, ChargeType.None, ChargeType.None};
                seedElement.connections = new ConnectionType[4] {ConnectionType.None, ConnectionType.None, ConnectionType.None, ConnectionType.None};

                // Four draws each pick a side from 0 to 2 and make it an outgoing connection.
                // Repeated draws land on the same side, so a seed ends with one to three open
                // sides.
                for (int offset = 0; offset < 4; offset++) {
                        rand = UnityEngine.Random.Range(0, 3);
                            seedElement.charges[rand] = ChargeType.Out;
                            seedElement.connections[rand] = ConnectionType.Connected;
                }
                seedElement.defined = true;
                // The Seed type replaces the initial Underfined entry before DefinePlateType is
                // called.
                seedElement.elementType[0] = PuzzleElementType.Seed; //seed_type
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

                // Random start for a wrap-around scan. With 4 neighbours the offset is 0–2, and
                // offset 2 visits 2, 3, 0, 1.
                int offset = UnityEngine.Random.Range(0, readyElements[i].neighbours.Length - 1);

                for (int j = 0; j < readyElements[i].neighbours.Length; j++) {
                    int chosen = j + offset;
                    if (chosen >= readyElements[i].neighbours.Length) {
                        chosen -= readyElements[i].neighbours.Length;
                    }
                    int mySide = readyElements[i].neighSideDict[ readyElements[i].neighbours[ chosen ].id ];
                    int oppDir = OtherSide(mySide);
                    
                    NonMonoSquarePuzzleElement _newCandidate = readyElements[i].neighbours[chosen] as NonMonoSquarePuzzleElement;

                    // Only neighbours that some element has defined join the queue, and the
                    // Contains check keeps each element in the list once.
                    if (!readyElements.Contains(_newCandidate) && _newCandidate.defined) {
                        readyElements.Add(_newCandidate);
                    }
                }

                readyPlatesProcessed++;
                yield return new WaitForEndOfFrame();
            }

            // While the processed count stays within the number of cells, every pass counts toward
            // iterationNum, so growth ends after that many passes.
            if (readyPlatesProcessed <= elementsArray.Count) {
                treeGrowthNo += 1;
            }
            
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        // Pruning runs before the unreached cells are appended, so it works on the whole grid
        // through the dictionary.
        CutNeedlessTies();
        ++treeGrowthNo;
        {
            // Appends every cell that growth never reached, so the saved data covers the whole
            // board with width×height entries.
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
                readyElements[i].elementType = new List<PuzzleElementType>{PuzzleElementType.None};
            }
            
            puzzleData.puzzleElementData[i].SaveData(readyElements[i], "default");
        }

        answer(puzzleData);
    }

    private NonMonoSquarePuzzleElement[] DefineNeigbours(NonMonoSquarePuzzleElement _element, Dictionary<IntID, NonMonoSquarePuzzleElement> _dict, int[] _dimensions) {
        // Side indices follow the lookup order: 0 = (x, y+1), 1 = (x+1, y), 2 = (x, y-1), 3 =
        // (x-1, y). neighSideDict maps each neighbour's id to its side.
        _element.neighSideDict = new Dictionary<IntID, int>();

        
        List<NonMonoSquarePuzzleElement> _potentialNeighbours = new List<NonMonoSquarePuzzleElement>();

        IntID _id = _element.id;
        IntID[] _lookupArea = new IntID[4] { 
            new IntID(_id.x, _id.y + 1),
            new IntID(_id.x + 1, _id.y),
            new IntID(_id.x, _id.y - 1),
            new IntID(_id.x - 1, _id.y)
        };

        for (int i = 0; i < 4; i++) {
            // Ids off the board are not in the dictionary, so edge cells get three neighbours and
            // corner cells two.
            if (_dict.ContainsKey(_lookupArea[i])) {
                _potentialNeighbours.Add(_dict[_lookupArea[i]]);
                _element.neighSideDict.Add(_lookupArea[i], i);
            }
        }
        NonMonoSquarePuzzleElement[] validNeighbours = new NonMonoSquarePuzzleElement[_potentialNeighbours.Count];
        for (int i = 0; i < validNeighbours.Length; i++) {
            validNeighbours[i] = _potentialNeighbours[i];
        }

        return validNeighbours;
    }

    private void ProcessNeighbours(NonMonoSquarePuzzleElement predecessor) {

        // InPort cells do not extend the tree.
        if (predecessor.elementType.Contains(PuzzleElementType.InPort_type)) return;

        int offset = UnityEngine.Random.Range(0, predecessor.neighbours.Length - 1);

        for (int i = 0; i < predecessor.neighbours.Length; i++) {

            int chosen = i + offset;
            if (chosen >= predecessor.neighbours.Length) {
                chosen -= predecessor.neighbours.Length;
            }
            int mySide = predecessor.neighSideDict[ predecessor.neighbours[ chosen ].id ];
            int oppDir = OtherSide(mySide);

            if (predecessor.neighbours[chosen] == null) continue; //Пустая ячейка

            // Only sides already marked Connected on the predecessor can extend the tree.
            if (predecessor.connections[mySide] != ConnectionType.Connected) continue; //Мы не соединены с указанным элементом

            if (predecessor.elementType.Contains(PuzzleElementType.DeadEnd_type) && predecessor.elementType.Contains(PuzzleElementType.s1_0)) continue; //PREDECESSOR DEADEND s1_0
            
            NonMonoSquarePuzzleElement _element = predecessor.neighbours[chosen] as NonMonoSquarePuzzleElement;
                
                // Defined neighbours are left unchanged, so each cell belongs to the first element
                // that reaches it.
                if (!_element.defined) {
                    // Euclidean distance on grid ids from the first seed. For example, seed (3,3)
                    // and cell (9,8) are √61 ≈ 7.8 apart, which is within the limit of 8.
                    float distance = DistanceFromCenter(elementsDict[seedsIDsList[0]], _element);
                    float rand = UnityEngine.Random.Range(0f, 1f);
                    if (distance <= 8f) {
                            // Both ends are written, so the link goes out of the predecessor and
                            // into the new cell on the opposite side.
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
    /// Gives the opposite side on a four-sided cell. For example, 3 → 5 → 1, so up pairs with down
    /// and right with left.
    /// </summary>
    private int OtherSide(int i) {
        i += 2;
        if (i >= 4) {
            i -= 4;
        }
        return i;
    }

    private float DistanceFromCenter(NonMonoSquarePuzzleElement _elementA, NonMonoSquarePuzzleElement _elementB) {
        return Vector2.Distance(new Vector2(_elementA.id.x, _elementA.id.y), new Vector2(_elementB.id.x, _elementB.id.y));
    }

    public void CutNeedlessTies() {
        // Uncharged cells are converted first, then each non-seed cell's tier is trimmed; seeds
        // stay as they were placed.
        EliminateUnchargedElements();
        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                NonMonoSquarePuzzleElement _element = elementsDict[new IntID(j, i)];
                if (!seedsIDsList.Contains(_element.id)) {
                    _element.CutTierIfNotNeeded();
                }
            }
        }
    }

    public void EliminateUnchargedElements() {
        for (int i = 0; i < boardHeight; i++) {
            for (int j = 0; j < boardWidth; j++) {
                NonMonoSquarePuzzleElement _element = elementsDict[new IntID(j, i)];
                // Seeds and cells that are already None are not examined.
                if (!seedsIDsList.Contains(_element.id) && !_element.elementType.Contains(PuzzleElementType.None)) {
                    _element.TransformToNoneIfUncharged();
                }
            }
        }
    }
}
