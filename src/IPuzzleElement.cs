using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each element carries its identity, neighbours, side charges and connections.
/// </summary>
public interface IPuzzleElement
{
    #region variables
    /// <summary>
    /// Данные о сериализованном пазле
    /// </summary>
    /// <value>Puzzle element</value>
    PuzzleElementData elData { get; set; }
    /// <summary>
    /// This is a list, so one element can carry several element types.
    /// </summary>
    List<PuzzleElementType> elementType { get; set; }
    string elementSpec { get; set; }
    /// <summary>
    /// Транфсформ; указывается при создании пазла
    /// </summary>
    /// <value>Transform</value>
    Transform cTransform { get; set; }
    /// <summary>
    /// Ид; указывается при создании пазла
    /// </summary>
    IntID id { get; set; }
    /// <summary>
    /// Массив Ид для соседних элементов
    /// </summary>
    /// <value>Near identifier.</value>
    IntID[] nearId { get; set; }
    /// <summary>
    /// Массив всех соседей; указываются при создании пазла
    /// </summary>
    /// <value>Neighbours</value>
    IPuzzleElement [] neighbours { get; set; }
    /// <summary>
    /// Словарь-соответсевие ид соседа и экранной стороны, через которую он идет
    /// </summary>
    /// <value>Словарь ид - число</value>
    Dictionary<IntID, int> neighSideDict { get; set; }
    /// <summary>
    /// Проперти для вращения
    /// </summary>
    /// <value>Значения государств текущих сторон (идущих от соседей)</value>
    ChargeType[] charges { get; set; }
    /// <summary>
    /// These are per-side connection states kept alongside charges, with values from
    /// ConnectionType.
    /// </summary>
    ConnectionType [] connections { get; set; }
    /// <summary>
    /// Была ли уже задана сериализованная структура
    /// </summary>
    /// <value><c>true</c> if defined; otherwise, <c>false</c>.</value>
    bool defined { get; set; }
    /// <summary>
    /// Была ли уже проверена заряженность
    /// </summary>
    /// <value><c>true</c> if charged; otherwise, <c>false</c>.</value>
    bool charged { get; set; }
    #endregion
    /// <summary>
    /// Takes the serialized element data that is later exposed through elData.
    /// </summary>
    void InitializeElement(PuzzleElementData _elData);
    /// <summary>
    /// Rotation is adjusted in a call separate from initialization.
    /// </summary>
    void AdjustRotation();
}
