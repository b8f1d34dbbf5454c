/*
 * Holds a puzzle's dimensions and per-element data; RestoreData rebuilds each element's runtime
 * collections.
 */
using System;
using UnityEngine;

[Serializable]
public class PuzzleData
{
	public int[] puzzleDim;
	public PuzzleElementData[] puzzleElementData;

	public void RestoreData()
	{
		for (int i = 0; i < puzzleElementData.Length; i++) 
		{
			puzzleElementData [i].RestoreData ();
		}
	}
}
