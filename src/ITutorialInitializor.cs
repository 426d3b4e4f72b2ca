/// <summary>
/// A contract of two parameterless hooks, Initialize and OnQuit, neither returning a value.
/// </summary>
public interface ITutorialInitializor
{
    void Initialize();

    void OnQuit();
}
