/*
 * Builds a list of clickable slots from parallel lists of values and names. CreateSlots destroys
 * the existing children, instantiates one prefab per value under this transform, and pairs each
 * new UniversalSlotComponent with a typed UniversalSlot that holds the value, the name and the
 * callback. When a component reports a click, PressedSlot finds its pair in slotsDict, and that
 * slot invokes the callback with its stored value. SlotsData bundles the same arguments for a
 * caller.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;



public class UniversalList : MonoBehaviour, IUniversalList<UniversalSlotComponent> {


    public Transform list;
    public GameObject slotPrefab;



    /// <summary>
    /// The interface value type lets one dictionary hold slots of any T, keyed by the component
    /// that receives the clicks.
    /// </summary>
    public Dictionary<UniversalSlotComponent, IUniversalSlotBase> slotsDict = new Dictionary<UniversalSlotComponent, IUniversalSlotBase>();


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}



    /// <summary>
    /// The loop count comes from storedVals, so names needs at least as many entries or names[i]
    /// throws. An empty storedVals only clears the children.
    /// </summary>
    public void CreateSlots <T>(List<T> storedVals, List<string> names, System.Action<T> _delegate, GameObject _slotPrefab)
    {
        ClearChilds();
        slotPrefab = _slotPrefab;

        // Slots are always parented to this object's own transform, which replaces any list set in
        // the inspector.
        list = transform;
        for (int i = 0; i < storedVals.Count; i++)
        {
            
            GameObject _slot = Instantiate(slotPrefab);
            _slot.transform.SetParent(list);
            // SetParent keeps world scale by default, so the local scale is reset to keep the
            // prefab at its own size under a scaled parent.
            _slot.transform.localScale = Vector3.one; 

            UniversalSlot<T> _answerSlot = new UniversalSlot<T>();
            _answerSlot.InitializeSlot(storedVals[i], names[i], _delegate);


            // The prefab must carry a UniversalSlotComponent. Passing this list lets the
            // component's click call back into PressedSlot.
            _slot.GetComponent<UniversalSlotComponent>().InitializeSlotComponent(this, names[i]);
            slotsDict.Add(_slot.GetComponent<UniversalSlotComponent>(), _answerSlot);

            Debug.Log("Slot value: " + names[i]);
        }


    }

    /// <summary>
    /// Throws KeyNotFoundException for a component that CreateSlots never registered.
    /// </summary>
    public void PressedSlot(UniversalSlotComponent _pressedSlot)
    {
        slotsDict[_pressedSlot].Pressed();
    }


    public void ClearChilds()
    {
        // The result includes this object's own transform at index 0, so the loop starts at 1.
        // Grandchildren are destroyed too.
        Transform[] childs = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 1; i < childs.Length; i++)
        {
            GameObject chs = childs[i].gameObject;
            Destroy(chs);
        }
    }
}


/// <summary>
/// Holds one value with its display name and the callback that receives the value when the slot is
/// pressed.
/// </summary>
public class UniversalSlot <T> : IUniversalSlotBase
{
    public T storedVal;

    public string valueName;


    public System.Action<T> returnDelegate;

    
    
    
    public void InitializeSlot (T _storedVal, string _name,  System.Action<T> _delegate)
    {
        storedVal = _storedVal;
        valueName = _name;
        returnDelegate = _delegate;

    }

    public void Pressed()
    {
        returnDelegate(storedVal);
    }

}



/// <summary>
/// Property-wrapped container for CreateSlots' arguments, plus a list of bools named accessList.
/// </summary>
public class SlotsData <T> : ISlotsData<T> {

    private List<T> _storedVals;
    private List<string> _names;
    private System.Action<T> _delegateAction;
    private GameObject _slotPrefab;
    private List<bool> _accessList;

    public List<T> storedVals
    {
        get { return _storedVals; }
        set { _storedVals = value; }
    }

    public List<string> names
    {
        get { return _names; }
        set { _names = value; }
    }

    public System.Action<T> delegateAction
    {
        get { return _delegateAction; }
        set { _delegateAction = value; }
    }

    public GameObject slotPrefab
    {
        get { return _slotPrefab; }
        set { _slotPrefab = value; }
    }

    public List<bool> accessList
    {
        get { return _accessList; }
        set { _accessList = value; }
    }

}
