/*
 * Slot list data made of stored values with access flags and names, a per-value action and a slot
 * prefab. The extended form adds sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ISlotsData<T>
{
    List<T> storedVals { get; set; }
    List<bool> accessList { get; set; }
    List<string> names { get; set; }
    Action<T> delegateAction { get; set; }
    GameObject slotPrefab { get; set; }
}

public interface ISlotsDataExtended<T> : ISlotsData<T>
{
    List<Sprite> sprites { get; set; }
}
