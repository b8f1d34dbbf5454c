/*
 * Stores levels in PlayerPrefs under Level_<n> as Base64 text from CoreLevelLoader, and returns
 * null when no entry exists.
 */
using UnityEngine;
using System;

public class LevelLoader_PlayerPrefs : CoreLevelLoader, ILevelLoader, ILevelSaver {

	// Use this for initialization
	public PuzzleData LoadLevel(int _lvlNum) {
		string data = PlayerPrefs.GetString("Level_" + _lvlNum.ToString(), string.Empty);

        if (data == string.Empty) {
            return null;
        }

        PuzzleData _puzzleData = TypeFromString<PuzzleData>(data);
		return _puzzleData;
	}

	public void LoadLevel(int _lvlNum, Action<PuzzleData> returnDelegate) {
		returnDelegate(LoadLevel(_lvlNum));
    }

	public void SaveLevel(PuzzleData _puzzleData, int _lvlNum) {
		string data = TypeToString<PuzzleData>(_puzzleData);

        // Empty text is never written, so the key keeps reading as no level.
        if (data != string.Empty)
            PlayerPrefs.SetString("Level_" + _lvlNum.ToString(), data);
	}
}
