/// <summary>
/// What the game scene reports when a level ends or is left.
/// </summary>
public interface IGameCB
{
    void BackPressed();
    void GameLoose();
    void GameWon();
}
