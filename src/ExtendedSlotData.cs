/*
 * Holds slot data of type T for the ISlotsDataExtended<T> interface: values, names, access flags,
 * sprites, a prefab and an action taking T, each behind a plain get/set property.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ExtendedSlotData<T> : ISlotsDataExtended<T> {
   List<T> _storedVals;
    List<string> _names;
    Action<T> _delegateAction;
    GameObject _slotPrefab;
    List<bool> _accessList;
    List<Sprite> _sprites;

    /// <summary>
    /// The setter keeps the caller's list reference, not a copy, so later edits to that list show
    /// through here; the other list properties work the same way.
    /// </summary>
    public List<T> storedVals
    {
        get
        {
            return _storedVals;
        }

        set
        {
            _storedVals = value;
        }
    }

    public List<string> names
    {
        get
        {
            return _names;
        }

        set
        {
            _names = value;
        }
    }

    /// <summary>
    /// Stored as given, with no null check.
    /// </summary>
    public Action<T> delegateAction
    {
        get
        {
            return _delegateAction;
        }

        set
        {
            _delegateAction = value;
        }
    }

    public GameObject slotPrefab
    {
        get
        {
            return _slotPrefab;
        }

        set
        {
            _slotPrefab = value;
        }
    }

    public List<bool> accessList
    {
        get
        {
            return _accessList;
        }

        set
        {
            _accessList = value;
        }
    }

    public List<Sprite> sprites
    {
        get
        {
            return _sprites;
        }

        set
        {
            _sprites = value;
        }
    }

    /// <summary>
    /// Leaves every field null until its property is set.
    /// </summary>
    public ExtendedSlotData() { }


}
