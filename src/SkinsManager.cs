/*
 * Groups skin prefabs by their set of PuzzleElementType tags and returns a prefab that fits a
 * request. Initialize must run first. It reads each prefab's IPuzzleElement component and either
 * adds it to the group whose tags match under CompareLists or starts a new group, keeping tagsList
 * and puzzlePrefabsList index-aligned. GetElementPrefab finds the group for the requested tags and
 * picks a member at random or by elementSpec.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode;


public class SkinsManager : MonoBehaviour, ISkinManager
{

    public GameObject[] _prefabs;

    public GameObject[] prefabs
    {
        get
        {
            return _prefabs;
        }
    }

    public Sprite[] _sprites;

    public Sprite[] sprites
    {
        get
        {
            return _sprites;
        }
    }

    public PuzzleElementType[][] tagsArray;
    public List<List<PuzzleElementType>> tagsList;
    public List<List<IPuzzleElement>> puzzlePrefabsList;
    public Dictionary<List<PuzzleElementType>, List<IPuzzleElement>> puzzlesByTags;

    private Dictionary<PuzzleElementType, List<IPuzzleElement>> elementsDictionary;

    public void Initialize()
    {
        puzzlesByTags = new Dictionary<List<PuzzleElementType>, List<IPuzzleElement>>();

        tagsList = new List<List<PuzzleElementType>>();
        puzzlePrefabsList = new List<List<IPuzzleElement>>();

        // Each prefab needs a component implementing IPuzzleElement, since its elementType is read
        // at once.
        for (int i = 0; i < prefabs.Length; i++)
        {
            IPuzzleElement pElement = prefabs[i].GetComponent<IPuzzleElement>();
            List<PuzzleElementType> type = pElement.elementType;

            bool differentTag = true;

            for (int j = 0; j < tagsList.Count; j++)
            {
                if (CompareLists(tagsList[j], type))
                {
                    Debug.Log("ALREADY IN LIST");
                    puzzlePrefabsList[j].Add(pElement);

                    differentTag = false;
                }
            }

            if (differentTag)
            {
                Debug.Log("NO IN LIST");
                // The new group goes at the end of both lists, so index tagsList.Count - 1 is its
                // slot in puzzlePrefabsList.
                tagsList.Add(type);
                List<IPuzzleElement> newList = new List<IPuzzleElement>();
                puzzlePrefabsList.Add(newList);
                puzzlePrefabsList[tagsList.Count - 1].Add(pElement);
            }
        }
    }

    /// <summary>
    /// Lists match when both are non-null, their counts are equal and every item of listA occurs
    /// somewhere in listB. Order is ignored, so [L_type, T_type] matches [T_type, L_type].
    /// </summary>
    private bool CompareLists(List<PuzzleElementType> listA, List<PuzzleElementType> listB)
    {
        bool equal = true;
        if (listA == null || listB == null)
        {
            equal = false;
            return equal;
        }
        if (listA.Count != listB.Count)
        {
            equal = false;
            return equal;
        }
        for (int i = 0; i < listA.Count; i++)
        {
            bool presentInB = false;
            for (int j = 0; j < listB.Count; j++)
            {
                if (listA[i] == listB[j])
                {
                    presentInB = true;
                }
            }

            if (!presentInB)
            {
                equal = false;
                return equal;
            }
        }
        return equal;
    }

    public GameObject GetElementPrefab(ElementPrefabRequest _request)
    {
        List<IPuzzleElement> elementsList = new List<IPuzzleElement>();

        // If several groups match, the last one is kept. If none does, elementsList stays empty
        // and the method returns null.
        for (int i = 0; i < tagsList.Count; i++)
        {
            if (CompareLists(tagsList[i], _request.elementTags))
            {
                elementsList = puzzlePrefabsList[i];
            }
        }

        if (elementsList.Count > 0)
        {
            string elSpec = _request.specification;
            // Random.Range with int bounds excludes the upper one, so r runs from 0 to Count - 1.
            // Any other spec returns the first member with that elementSpec, or null.
            if (elSpec == "random")
            {
                int r = UnityEngine.Random.Range(0, elementsList.Count);
                return elementsList[r].cTransform.gameObject;
            }
            else
            {
                for (int i = 0; i < elementsList.Count; i++)
                {
                    if (elementsList[i].elementSpec == elSpec)
                    {
                        return elementsList[i].cTransform.gameObject;
                    }
                }
            }
        }
        return null;
    }
}
