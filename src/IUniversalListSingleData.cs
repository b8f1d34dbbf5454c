/*
 * Adds slot creation from a single ISlotsData object to the UniversalSlotComponent list contract.
 */
using UnityEngine;

public interface IUniversalListSingleData : IUniversalList <UniversalSlotComponent>
{
    void CreateSlots<T> (ISlotsData<T> _slotsData);
}
