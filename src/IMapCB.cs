/// <summary>
/// Callback that receives the level index of a clicked map button.
/// </summary>
public interface IMapCB
{
    void ButtonClicked(int level_idx);
}
