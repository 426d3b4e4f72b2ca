/// <summary>
/// Tutorial step base: Enter sets up, CheckComplete tests, OnComplete tears down.
/// </summary>
public abstract class Tutorial
{
    public string description;

    public abstract void Enter();

    public abstract bool CheckComplete();

    public abstract void OnComplete();
}
