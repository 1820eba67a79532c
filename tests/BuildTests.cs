/*
 * Builds two cells in the builder's collection and checks that the board's level helper reads four
 * rows, up to row index 3, and a highest number of 7, not the extra-ball count 9.
 */
using Xunit;

public class BuildTests
{
    [Fact]
    public void LevelMadeInTheBuilderIsReadBackAsTheBoardReadsIt()
    {
        var collection = new LBCellsCollection(null);
        collection.UpdateOrCreateCell(3, 2, new LBCellsCollection.CellData(CellsItemType.TRTR, 7));
        collection.UpdateOrCreateCell(0, 6, new LBCellsCollection.CellData(CellsItemType.MORE_BALLS, 9));

        var helper = new BBSLevelHelper(collection.GenerateBBSLevel());

        Assert.Equal(4, helper.GetRowCount());
        Assert.Equal(7, helper.GetMaxNumber());
    }
}
