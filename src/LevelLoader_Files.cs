/*
 * Keeps levels as binary-formatted files named Level_<n>.ab under Resources/Levels in the
 * application data folder, and offers them through the loader and saver interfaces.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

public class LevelLoader_Files : CoreLevelLoader, ILevelLoader, ILevelSaver {

	// Use this for initialization
	public PuzzleData LoadLevel(int _lvlNum) {
		// The as cast gives null, not an exception, when the file holds another type.
		return Load(_lvlNum.ToString()) as PuzzleData;
	}

	public void LoadLevel(int _lvlNum, Action<PuzzleData> returnDelegate) {
		// The callback runs synchronously before this method returns.
		returnDelegate(LoadLevel(_lvlNum));
    }

	public void SaveLevel(PuzzleData _puzzleData, int _lvlNum) {
		SaveLevelConfiguration(_puzzleData, _lvlNum.ToString());
    }

	public static void SaveLevelConfiguration(object obj, string fileName) {
        // FileMode.Create replaces any existing file with the same level number.
        FileStream fs = new FileStream(Application.dataPath + "/Resources/Levels/Level_" + fileName + ".ab", FileMode.Create);
        BinaryFormatter formatter = new BinaryFormatter();

        try {
            formatter.Serialize(fs, obj);
        } catch (SerializationException e) {
            Debug.Log("Failed to serialize. Reason: " + e.Message);
            throw;
        } finally {
            fs.Close();
        }
    }

	public static object Load(string fileName) {
        // FileMode.Open throws when no file exists for this number; that exception is not caught
        // here.
        FileStream stream = new FileStream(Application.dataPath + "/Resources/Levels/Level_" + fileName + ".ab", FileMode.Open);

        object data = null;
        try {
            BinaryFormatter formatter = new BinaryFormatter();
            data = formatter.Deserialize(stream);
        } catch (SerializationException e) {
            Debug.Log("Failed to deserialize. Reason: " + e.Message);
            throw;
        } finally {
            stream.Close();
        }

        return data;
    }
}
