/*
 * Cell visitor that passes a laser cell to a stored callback and does nothing else for any other
 * cell kind.
 */
using System;

class LaserCellVisitor : ICellMatrixVisitor
{
    private Action<LaserCellItem> _action;
    /// <summary>
    /// True by default, so a caller expecting a laser cell gets an error logged when it meets
    /// another kind; false lets callers sweep mixed cells quietly.
    /// </summary>
    private bool _error_if_not_match;

    public LaserCellVisitor(Action<LaserCellItem> action, bool error_if_not_match = true)
    {
        _action = action;
        _error_if_not_match = error_if_not_match;
    }

    public void visit(MoreBallsCellItem moreBallsCellItem)
    {
        if (_error_if_not_match)
        {
            UnityEngine.Debug.LogError("this cell should be LaserCell");
        }
    }

    public void visit(PingpongCellItem pingpongCellItem)
    {
        if (_error_if_not_match)
        {
            UnityEngine.Debug.LogError("this cell should be LaserCell");
        }
    }

    public void visit(ReflectedCellItem reflectedCellItem)
    {
        if (_error_if_not_match)
        {
            UnityEngine.Debug.LogError("this cell should be LaserCell");
        }
    }

    public void visit(LaserCellItem laserCellItem)
    {
        _action.Invoke(laserCellItem);
    }

    public void visit(NumberdCellItem numberdCellItem)
    {
        if (_error_if_not_match)
        {
            UnityEngine.Debug.LogError("this cell should be LaserCell");
        }
    }
}
