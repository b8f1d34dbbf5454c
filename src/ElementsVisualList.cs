/*
 * Rebuilds a slot list from slot data. It destroys existing children, instantiates one slot prefab
 * per stored value, and pairs each slot component with a UniversalSlot holding its value, name and
 * delegate. Presses come back through PressedSlot, which looks up the pair in slotsDict and calls
 * Pressed on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementsVisualList : MonoBehaviour,  IUniversalListExtended<UniversalSlotComponent>
{
    public Transform contentTransform;
    /// <summary>
    /// Maps each on-screen slot component to the slot object that carries its value and delegate.
    /// </summary>
    public Dictionary<UniversalSlotComponent, IUniversalSlotBase> slotsDict = new Dictionary<UniversalSlotComponent, IUniversalSlotBase>();

    // Use this for initialization
    void Start()
    {
       
    }

    public void CreateSlots<T>(ISlotsDataExtended<T> _slotsData)
    {
        //firstly we need to clear old childs
        
        ClearChilds(contentTransform.gameObject);
        slotsDict.Clear();
        // storedVals sets the count; names and sprites are read with the same index and must be at
        // least as long.
        for (int i = 0; i < _slotsData.storedVals.Count; i++)
        {
            GameObject newSlot = Instantiate(_slotsData.slotPrefab);
            newSlot.transform.SetParent(contentTransform);
            // Reset after parenting, since SetParent keeps world scale by default and that can
            // distort the local scale.
            newSlot.transform.localScale = Vector3.one;

            UniversalSlot<T> slotData = new UniversalSlot<T>();
            slotData.InitializeSlot(_slotsData.storedVals[i], _slotsData.names[i], _slotsData.delegateAction);
            // Only slots with a sprite get PressedSlot as their press handler and a label.
            if (_slotsData.sprites[i] != null)
            {
                newSlot.GetComponent<UniversalSlotComponent>().InitializeSlotComponent(PressedSlot, _slotsData.names[i], _slotsData.sprites[i]);
            }

            slotsDict.Add(newSlot.GetComponent<UniversalSlotComponent>(), slotData);
            Debug.Log("Slot value: " + _slotsData.names[i]);
        }
    }
    public void PressedSlot(UniversalSlotComponent _pressedSlot)
    {
        // Throws for a component not registered by the last CreateSlots call.
        slotsDict[_pressedSlot].Pressed();
    }
    private void ClearChilds(GameObject _parent)
    {
        Transform[] childTransforms = _parent.GetComponentsInChildren<Transform>();
        // Starts at 1 because the parent's own transform comes first in GetComponentsInChildren;
        // Destroy takes effect at the end of the frame.
        for (int i = 1; i < childTransforms.Length; i++)
        {
            GameObject child = childTransforms[i].gameObject;
            Destroy(child);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
