// Stand-in for the register of the current user's actions sent to the maker: nothing is sent;
// each action is written to the client's log.

namespace Gardalor
{
    public static class UserActionRegister
    {
        public static void RegisterActionFromCurrentUser(UserActionType actionType)
        {
            UsageLog.Write("Usage", $"UserAction {actionType}");
        }
    }
}
