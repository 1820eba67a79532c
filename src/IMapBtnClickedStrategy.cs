/// <summary>
/// What a map button does when clicked, given its level index.
/// </summary>
public interface IMapBtnClickedStrategy
{
    void MapBtnClicked(int level_idx);
}
