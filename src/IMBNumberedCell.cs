using UnityEngine;

/// <summary>
/// A cell view that shows a number: bricks, triangles and more-balls.
/// </summary>
public interface IMBNumberedCell : IMBCell
{
    void UpdateNumber(int number);
    void UpdateBrickColor(Color clr);
    void StartDestroy();
}
