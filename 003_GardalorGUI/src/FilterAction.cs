/*
 * Kinds of timeline events a user can filter by, passed as lists to archive readers.
 */
namespace Gardalor.GUI
{
    public enum FilterAction
    {
        Alarm,
        Analyst,
        Bookmarks,
        Action,
        Motion
    }
}
