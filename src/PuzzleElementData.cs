/*
 * Serializable snapshot of one puzzle element. SaveData copies the element's state and flattens
 * its neighbour-side dictionary and type list into arrays that Unity serialization keeps. After
 * the data is deserialized, RestoreData must run to rebuild the dictionary and list, or
 * GetNeighbSideDict returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PuzzleElementData
{
	public IntID id;
	public IntID[] neighbourIDs;
	public ConnectionType[] connections;
	public ChargeType[] charges;


	[SerializeField]
	public List<PuzzleElementType> elementType;

	public PuzzleElementType[] tagsArray;
	public string spec;

	public ConnectionType[] correctConnections;

	/// <summary>
	/// Private and a Dictionary, so serialization never fills it; only SaveData or RestoreData set
	/// it.
	/// </summary>
	private Dictionary<IntID,int> neighSideDict;

	/// <summary>
	/// Parallel to neighbSides: index i pairs a neighbour ID with its side.
	/// </summary>
	public IntID[] neigbIntIds;

	public int[] neighbSides;


	public void SaveData(IPuzzleElement _element, string _spec = "default")
	{
		id = _element.id;
		connections = _element.connections;
		charges = _element.charges;
		elementType = _element.elementType;
		spec = _spec;
		neighbourIDs = new IntID[_element.neighbours.Length];
		for (int i = 0; i < neighbourIDs.Length; i++) 
		{
			neighbourIDs [i] = _element.neighbours [i].id;
		}

        neighSideDict = _element.neighSideDict;
		// Keys and values are walked in a single pass below, so the pairs stay aligned by index.
		neigbIntIds = new IntID[_element.neighSideDict.Keys.Count];
		neighbSides = new int[_element.neighSideDict.Values.Count];

		int counter = 0;
		foreach (IntID _id in _element.neighSideDict.Keys) 
		{
			neigbIntIds [counter] = _id;
			neighbSides [counter] = _element.neighSideDict [_id];
			counter++;
		}


		tagsArray = new PuzzleElementType[elementType.Count];
		for (int i = 0; i < elementType.Count; i++) 
		{
			tagsArray [i] = elementType [i];
		}
	}

	public void RestoreData()
	{
		elementType = new List<PuzzleElementType> ();
		for (int i = 0; i < tagsArray.Length; i++) 
		{
			elementType.Add (tagsArray [i]);
		}

		neighSideDict = new Dictionary<IntID, int> ();
		for (int i = 0; i < neigbIntIds.Length; i++) 
		{
			// Throws if neigbIntIds contains the same ID twice, and requires neighbSides to be at
			// least as long.
			neighSideDict.Add (neigbIntIds [i], neighbSides [i]);
		}
	}

    public Dictionary<IntID, int> GetNeighbSideDict()
    {
		return neighSideDict;
    }

    public void SaveCorrectPosition(ConnectionType[] _cons)
    {
		// Copies element by element, so later changes to _cons do not affect the saved answer.
		correctConnections = new ConnectionType[_cons.Length];
		for (int i = 0; i < correctConnections.Length; i++) 
		{
			correctConnections [i] = _cons [i];
		}
    }
}
