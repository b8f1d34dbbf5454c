/// <summary>
/// Contract for a component that can be switched on or off and launched.
/// </summary>
public interface IElementDecorator
{
    void ActivateComponent(bool _active);

    void LaunchComponent();
}
