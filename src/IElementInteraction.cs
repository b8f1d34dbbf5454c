/// <summary>
/// Interaction contract with plain and ProcessTimeType entry points plus prior, update and post
/// stages.
/// </summary>
public interface IElementInteraction
{
    void Interaction();

    void Interaction(ProcessTimeType _processTime);

    void PriorAction();

    void UpdateInterAction();

    void PostAction();
}
