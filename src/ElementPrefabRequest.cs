/*
 * Pairs a list of puzzle element tags with a specification string; unless a constructor replaces
 * them, the tags hold only None and the specification is "default".
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementPrefabRequest 
{
    public List<PuzzleElementType> elementTags = new List<PuzzleElementType>() { PuzzleElementType.None };
    public string specification = "default";

    /// <summary>
    /// Keeps the caller's list itself rather than a copy, and leaves the specification as
    /// "default".
    /// </summary>
    public ElementPrefabRequest(List<PuzzleElementType> _elementType) { elementTags = _elementType; }
    public ElementPrefabRequest(List<PuzzleElementType> _elementTags, string _specification) { elementTags = _elementTags; specification = _specification; }
}
