/*
 * Contract for an element function component. It is bound to a puzzle element with a finish
 * callback, carries its process time and exeOrderNum, and runs through Interaction.
 */
using System;

public interface IFunctionComponent
{
    ProcessTimeType processTimeType { get; }
    IPuzzleElement puzzleElement { get; }
    Action answer { get; set; }
    int exeOrderNum { get; }

    void InitializeFunction(IPuzzleElement _puzzleElement, Action _onFinishReport);

    void Interaction();
}
