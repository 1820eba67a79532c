/// <summary>
/// A cell's view on the board.
/// </summary>
public interface IMBCell
{
    void Init(int row_idx, int col_idx, IBallHitStrategy hit_strategy, ICellInitStartegy init_strategy, ISideWallHitStrategy side_wall_hit_strategy);
}
