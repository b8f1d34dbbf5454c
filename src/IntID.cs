/*
 * A serializable pair of integer x and y values, set through its constructor.
 */
using UnityEngine;

using ICSharpCode;

[System.Serializable]
public struct IntID
{
    public int x;
    public int y;

    public IntID(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}
