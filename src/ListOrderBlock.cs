/*
 * Generic holder wrapping a single list of any element type, created empty.
 */
using System.Collections.Generic;

public class ListOrderBlock<T>
{
    public List<T> blockList = new List<T>();
}
