/*
 * Starts the destroy behaviour of every cell in a cells matrix. It walks the matrix enumeration
 * and sends each item to a visitor that calls StartDestroy on the item's Mb.
 */
using UnityEngine;


public class DestoryAllBoard
{
    CellsMatrix _mat;
    public DestoryAllBoard(CellsMatrix mat) {
        _mat = mat;
    }

    public void Do() {
        var visitor = new _vistor();
        var enu = _mat.GetAll();
        while (enu.MoveNext()) {
            enu.Current.Accept(visitor);
        }
    }

    /// <summary>
    /// All five matrix item kinds are handled the same way, so no cell kind is left out of the
    /// teardown.
    /// </summary>
    class _vistor : ICellMatrixVisitor {

        public void visit(MoreBallsCellItem moreBallsCellItem) {
            moreBallsCellItem.Mb.StartDestroy();
        }

        public void visit(ReflectedCellItem reflectedCellItem) {
            reflectedCellItem.Mb.StartDestroy();
        }

        public void visit(PingpongCellItem pingpongCellItem) {
            pingpongCellItem.Mb.StartDestroy();
        }

        public void visit(LaserCellItem laserCellItem) {
            laserCellItem.Mb.StartDestroy();
        }

        public void visit(NumberdCellItem numberdCellItem) {
            numberdCellItem.Mb.StartDestroy();
        }
    }
}
