/*
 * Turns any serializable object into Base64 text and back by binary-serializing a one-entry
 * Hashtable that wraps it, so derived loaders can keep levels as strings.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System;

public class CoreLevelLoader : MonoBehaviour {

	public CoreLevelLoader() {

	}

	/// <summary>
	/// The value is stored under a single key; TypeFromString ignores the key and only needs a
	/// Hashtable.
	/// </summary>
	protected string TypeToString<T> (T t) {
		Hashtable h = new Hashtable();
		h.Add("PlayerData", t);
		
		var serializer = new BinaryFormatter();

		using (var stream = new MemoryStream())
		{
            serializer.Serialize(stream, h);

            byte[] data = stream.ToArray();

            return Convert.ToBase64String(data);
		}
	}
	
	protected T TypeFromString<T>(string s) {
        // Empty text gives default(T) without decoding.
        if (s == string.Empty) {
            return default(T);
        }

        byte[] data = Convert.FromBase64String(s);

        var stream = new MemoryStream(data);

        try {
            var serializer = new BinaryFormatter();

            var _h = (Hashtable)serializer.Deserialize(stream);

            ICollection val = _h.Values;
            if (val.Count > 0) {
                // Returns the first stored value.
                foreach (T obj in val) {
                    return obj;
                }
            }

        } finally {
            if (stream != null)
                stream.Dispose();
        }

        return default(T);
    }
}
