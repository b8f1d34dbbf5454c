/*
 * Links a puzzle element to the function components and updators on its game object and runs them
 * in ordered blocks indexed by exeOrderNum. Launching a block calls every member at once. Each
 * member's completion callback raises a counter, and when the counter reaches the block size the
 * next block starts, until the index passes the array end. Functions and updators keep separate
 * counters, so the two chains can run side by side. RedefineElement stores the element's data and
 * hands it to editController, triggered either by the GUI or by the setNewTypeOfElement flag.
 */
using UnityEngine;

public class EditableElementAdapter : MonoBehaviour, IElementInteraction, IElementUpdateManager
{
    public IPuzzleElement element;
    /// <summary>
    /// Receives this adapter each time an Update-type function component completes.
    /// </summary>
    private System.Action<EditableElementAdapter> interactionAction;
    private bool processingFunctions;
    public IPuzzleEditorMethods editController;

    /// <summary>
    /// Index is exeOrderNum; stays null when the object has no function components.
    /// </summary>
    private ListOrderBlock<IFunctionComponent>[] functions;
    /// <summary>
    /// State of the single run in progress; a new launch overwrites it.
    /// </summary>
    private int curBlockExecution;
    private int curFunctionExecution;
    private int maxFunctionInBlock;

    private int curUpdatorBlockExecution;
    private int curUpdatorExecution;
    private int maxUpdatorInBlock;
    private ListOrderBlock<IElementUpdator>[] updators;

    public bool setNewTypeOfElement = false;





    /// <summary>
    /// element must be set before the scans, since both read element.cTransform.
    /// </summary>
    public void Initialize(IPuzzleElement _element, System.Action<EditableElementAdapter> _reactionAction)
    {
        element = _element;
        interactionAction += _reactionAction;
        ProcessAvailableElementFunctions();
        ProcessAvailableElementUpdators();
    }

    //I'm use Unity inputs here temporally
    public void Interaction()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A left click runs every function block from block 0.
            LaunchFunctionExecution(0);
        }
        if (Input.GetMouseButtonDown(1))
        {

        }
    }

    public void Interaction(ProcessTimeType _processTime)
    {

    }

    private void ProcessAvailableElementFunctions()
    {
        IFunctionComponent[] availableFunctionComponents = element.cTransform.gameObject.GetComponents<IFunctionComponent>();

        // -1 is a sentinel for "no components"; for exeOrderNum values 0, 2, 2 it ends at 2,
        // giving 3 blocks with block 1 empty.
        int maxExeNum = -1;

        for (int i = 0; i < availableFunctionComponents.Length; i++)
        {
            if (availableFunctionComponents[i].exeOrderNum > maxExeNum)
            {
                maxExeNum = availableFunctionComponents[i].exeOrderNum;
            }
        }
        if (maxExeNum < 0)
        {
            return;
        }

        functions = new ListOrderBlock<IFunctionComponent>[maxExeNum + 1];
        for (int i = 0; i < functions.Length; i++)
        {
            functions[i] = new ListOrderBlock<IFunctionComponent>();
        }
        //now, is all functions allocated by order block

        for (int i = 0; i < availableFunctionComponents.Length; i++)
        {
            // The Contains check keeps one entry per component instance.
            if (!functions[availableFunctionComponents[i].exeOrderNum].blockList.Contains(availableFunctionComponents[i]))
            {
                functions[availableFunctionComponents[i].exeOrderNum].blockList.Add(availableFunctionComponents[i]);
                // A component whose type matches none of the three cases is still added to the
                // block but gets no element or callback.
                switch (availableFunctionComponents[i].processTimeType)
                {
                    case ProcessTimeType.Prior:
                        availableFunctionComponents[i].InitializeFunction(element, PriorAction);
                        break;

                    case ProcessTimeType.Update:
                        availableFunctionComponents[i].InitializeFunction(element, UpdateInterAction);
                        break;

                    case ProcessTimeType.Post:
                        availableFunctionComponents[i].InitializeFunction(element, PostAction);
                        break;

                    default:
                        break;
                }
            }
        }
    }
    public void LaunchFunctionExecution(int _blockNum)
    {
        processingFunctions = true;

        curBlockExecution = _blockNum;
        curFunctionExecution = 0;
        // Passing the last block is the normal end of the chain and clears processingFunctions.
        if (functions == null || functions.Length <= _blockNum)
        {

            processingFunctions = false;
            return;
        }
        if (functions[_blockNum] == null)
        {
            curBlockExecution++;
            LaunchFunctionExecution(curBlockExecution);
        }
        // The block size is the number of completion callbacks to wait for before moving on.
        maxFunctionInBlock = functions[_blockNum].blockList.Count;
        if (maxFunctionInBlock > 0)
        {
            for (int _functionNum = 0; _functionNum < functions[_blockNum].blockList.Count; _functionNum++)
            {
                functions[_blockNum].blockList[_functionNum].Interaction();
            }
        }
        else
        {
            // Empty blocks, such as unused exeOrderNum values, are skipped at once by recursing to
            // the next index.
            curBlockExecution++;
            LaunchFunctionExecution(curBlockExecution);
        }
    }
    /// <summary>
    /// Runs once per completion; with 2 members, the first call gives 1 &lt; 2 and waits, and the
    /// second gives 2 ≥ 2 and launches the next block.
    /// </summary>
    private void LaunchNextBlockIfPossible()
    {
        curFunctionExecution++;
        if (curFunctionExecution >= maxFunctionInBlock)
        {
            curBlockExecution++;

            LaunchFunctionExecution(curBlockExecution);
        }
    }

    /// <summary>
    /// Same chain as the unfiltered launch, but only components with the given process time run.
    /// </summary>
    public void LaunchFunctionExecution(int _blockNum, ProcessTimeType _processTime)
    {
        processingFunctions = true;

        curBlockExecution = _blockNum;
        curFunctionExecution = 0;
        if (functions == null || functions.Length <= _blockNum)
        {

            processingFunctions = false;
            return;
        }
        if (functions[_blockNum] == null)
        {
            curBlockExecution++;
            LaunchFunctionExecution(curBlockExecution, _processTime);
        }
        // Only the matching components run, so only they are waited for.
        maxFunctionInBlock = functions[_blockNum].blockList.FindAll(f => f.processTimeType == _processTime).Count;
        if (maxFunctionInBlock > 0)
        {
            for (int _functionNum = 0; _functionNum < functions[_blockNum].blockList.Count; _functionNum++)
            {
                if (functions[_blockNum].blockList[_functionNum].processTimeType == _processTime)
                {
                    functions[_blockNum].blockList[_functionNum].Interaction();
                }
            }
        }
        else
        {
            curBlockExecution++;
            LaunchFunctionExecution(curBlockExecution, _processTime);
        }
    }
    private void LaunchNextBlockIfPossible(ProcessTimeType _processTime)
    {
        curFunctionExecution++;
        if (curFunctionExecution >= maxFunctionInBlock)
        {
            curBlockExecution++;

            LaunchFunctionExecution(curBlockExecution, _processTime);
        }
    }

    /// <summary>
    /// Prior and Post completions only advance the chain.
    /// </summary>
    public void PriorAction()
    {
        LaunchNextBlockIfPossible();
    }
    public void UpdateInterAction()
    {
        // The listener is notified before the chain advances, so it sees this block's result
        // first.
        interactionAction.Invoke(this);
        LaunchNextBlockIfPossible();
    }
    public void PostAction()
    {
        LaunchNextBlockIfPossible();
    }
    /// <summary>
    /// Builds the updator blocks the same way as the function blocks; every updator reports to
    /// OnUpdateActionComplete.
    /// </summary>
    public void ProcessAvailableElementUpdators()
    {
        IElementUpdator[] availableUpdatorsComponents = element.cTransform.gameObject.GetComponents<IElementUpdator>();

        int maxExeNum = -1;

        for (int i = 0; i < availableUpdatorsComponents.Length; i++)
        {
            if (availableUpdatorsComponents[i].exeOrderNum > maxExeNum)
            {
                maxExeNum = availableUpdatorsComponents[i].exeOrderNum;
            }
        }
        if (maxExeNum < 0)
        {
            return;
        }

        updators = new ListOrderBlock<IElementUpdator>[maxExeNum + 1];
        for (int i = 0; i < updators.Length; i++)
        {
            updators[i] = new ListOrderBlock<IElementUpdator>();
        }

        for (int i = 0; i < availableUpdatorsComponents.Length; i++)
        {
            if (!updators[availableUpdatorsComponents[i].exeOrderNum].blockList.Contains(availableUpdatorsComponents[i]))
            {
                updators[availableUpdatorsComponents[i].exeOrderNum].blockList.Add(availableUpdatorsComponents[i]);
                availableUpdatorsComponents[i].InitializeFunction(element, OnUpdateActionComplete);
            }
        }
    }

    public void UpdateElement()
    {
        // Each call restarts the updator chain from block 0.
        LaunchUpdatorExecution(0);
    }
    public void OnUpdateActionComplete()
    {
        LaunchNextUpdatorBlockIfPossible();
    }
    public void LaunchUpdatorExecution(int _blockNum)
    {
        curUpdatorBlockExecution = _blockNum;
        curUpdatorExecution = 0;
        // No updators, or an index past the last block, ends the updator chain.
        if (updators == null || updators.Length <= _blockNum)
        {
            return;
        }
        if (updators[_blockNum] == null)
        {
            curUpdatorBlockExecution++;
            LaunchUpdatorExecution(curUpdatorBlockExecution);
        }
        // Each updator reports completion once, so this count decides when the next block starts.
        maxUpdatorInBlock = updators[_blockNum].blockList.Count;
        if (maxUpdatorInBlock > 0)
        {
            for (int _functionNum = 0; _functionNum < updators[_blockNum].blockList.Count; _functionNum++)
            {
                updators[_blockNum].blockList[_functionNum].OnElementUpdate();
            }
        }
        else
        {
            curUpdatorBlockExecution++;
            LaunchUpdatorExecution(curUpdatorBlockExecution);
        }
    }
    private void LaunchNextUpdatorBlockIfPossible()
    {
        curUpdatorExecution++;
        // For example, with 3 updators the next block launches on the third completion.
        if (curUpdatorExecution >= maxUpdatorInBlock)
        {
            curUpdatorBlockExecution++;

            LaunchUpdatorExecution(curUpdatorBlockExecution);
        }
    }

    public void RedefineElement()
    {
        // Saves the element's current state into its data before passing that data to
        // editController.
        element.elData.SaveData(element, "default");
        editController.RedefineElement(element.elData);
    }

    // Update is called once per frame
    void Update()
    {
        if (setNewTypeOfElement)
        {
            // Clearing the flag before the call makes each set of it trigger exactly one
            // redefinition.
            setNewTypeOfElement = false;
            RedefineElement();
        }
    }
}
