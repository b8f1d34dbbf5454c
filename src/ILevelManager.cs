/// <summary>
/// Contract for a manager that loads a level by its number.
/// </summary>
public interface ILevelManager
{
    void LoadLevel (int _lvlNum);
}
