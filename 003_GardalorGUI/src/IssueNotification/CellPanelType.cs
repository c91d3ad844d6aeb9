/*
 * Panel kinds for a cell, with explicit values from zero to three.
 */
namespace Gardalor.GUI.IssueNotification
{
    public enum CellPanelType
    {
        Empty = 0,
        RealTimePanel = 1,
        ArchivePanel = 2,
        SmallArchivePanel = 3
    }
}
