/*
 * Builds a clickable list with one slot per skin-manager prefab and applies a picked prefab's
 * element type and spec to the most recently clicked element. Initialize must run first, since
 * list creation reads skinManager. Update tracks the selection by raycasting on left click.
 * SelectPrefab, called through the list's delegate with a prefab index, copies the type and spec
 * onto the selected element and calls its RedefineElement.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorGUIManager : MonoBehaviour
{
    public int prefabsNum;
    public GameObject slotPrefab;
    public List<GameObject> prefabs;
    public IUniversalListExtended<UniversalSlotComponent> universalList;
    public Transform listPlace;
    public ISkinManager skinManager;
    public ILevelPlayController<EditableElementAdapter> levelController;

    private EditableElementAdapter selectedElement;

    
    // Use this for initialization
    void Start()
    {
    }

    public void Initialize(ISkinManager _skinManager, ILevelPlayController<EditableElementAdapter> _levelController)
    {
        skinManager = _skinManager;
        levelController = _levelController;
        CreateVisualListIfPrefabs();
    }

    public void CreateVisualListIfPrefabs()
    {
        // The list component is expected on listPlace's game object.
        universalList = listPlace.gameObject.GetComponent<IUniversalListExtended<UniversalSlotComponent>>();
        ISlotsDataExtended<int> slotsData = new ExtendedSlotData<int>();
        prefabs = new List<GameObject>();
        List<int> newIntList = new List<int>();
        List<string> newStringList = new List<string>();
        List<Sprite> newSpriteList = new List<Sprite>();

        // Index i is both the slot's stored value and its name, and skinManager.sprites must have
        // at least as many entries as prefabs.
        for (int i = 0; i < skinManager.prefabs.Length; i++)
        {
            newIntList.Add(i);
            prefabs.Add(skinManager.prefabs[i]);
            newStringList.Add(i.ToString());
            newSpriteList.Add(skinManager.sprites[i]);
        }
        slotsData.storedVals = newIntList;
        slotsData.names = newStringList;
        // Slot presses come back here with the stored index.
        slotsData.delegateAction = SelectPrefab;
        slotsData.slotPrefab = slotPrefab;
        slotsData.sprites = newSpriteList;

        universalList.CreateSlots(slotsData);
    }
    /// <summary>
    /// n indexes prefabs; nothing changes until an element has been clicked, or when the prefab
    /// lacks an IPuzzleElement.
    /// </summary>
    private void SelectPrefab(int n)
    {
        if (selectedElement != null)
        {
            IPuzzleElement newPuzzleElement = prefabs[n].GetComponent<IPuzzleElement>();
            if (newPuzzleElement != null)
            {
                // Type and spec are copied before RedefineElement so the saved data carries the
                // new type.
                selectedElement.element.elementType = newPuzzleElement.elementType;
                selectedElement.element.elementSpec = newPuzzleElement.elementSpec;
                selectedElement.RedefineElement();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A 3D physics raycast, so only objects with 3D colliders can be selected.
            if (Physics.Raycast(ray, out hit))
            {
                EditableElementAdapter elementObject = hit.collider.gameObject.GetComponent<EditableElementAdapter>();
                if (elementObject != null)
                {
                    // Together these two checks leave the clicked adapter selected; clicks on
                    // other objects keep the previous selection.
                    if (selectedElement == null)
                    {
                        selectedElement = elementObject;
                    }
                    if (selectedElement != elementObject)
                    {
                        selectedElement = elementObject;
                    }
                }
            }
        }
    }
}
