/*
 * List contract that builds slots from values, names, a per-value action and a prefab, and handles
 * a pressed slot component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IUniversalList<TSlotComponent>
{
    void CreateSlots<T>(List<T> storedVals, List<string> names, Action<T> _delegate, GameObject _slotPrefab);
    void PressedSlot(TSlotComponent _pressedSlot);
}
