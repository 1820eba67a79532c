/// <summary>
/// Callback interface whose only member is Finish.
/// </summary>
public interface IStartUpCB
{
    void Finish();
}
