/// <summary>
/// Contract for updating an element and being told when its update action completes.
/// </summary>
public interface IElementUpdateManager
{
    void UpdateElement();

    void OnUpdateActionComplete();
}
