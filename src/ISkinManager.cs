/*
 * Skin contract that exposes prefab and sprite arrays and returns an element prefab for a request.
 */
using UnityEngine;

public interface ISkinManager {
    GameObject[] prefabs { get; }
    Sprite[] sprites { get; }

    void Initialize();
    GameObject GetElementPrefab(ElementPrefabRequest _request);
}
