/*
 * Contract for an update step bound to a puzzle element, ordered by exeOrderNum and given a
 * callback to report finishing.
 */
using System;

public interface IElementUpdator
{
    int exeOrderNum { get; }
    IPuzzleElement puzzleElement { get; }
    void InitializeFunction(IPuzzleElement _puzzleElement, Action _onFinishReport);

    void OnElementUpdate();
}
