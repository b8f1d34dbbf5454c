/// <summary>
/// List contract that builds slots from extended slot data and handles a pressed slot of type C.
/// </summary>
public interface IUniversalListExtended <C>
{
    void PressedSlot (C _pressedSlot);
    void CreateSlots<T> (ISlotsDataExtended<T> _slotsData);
}
