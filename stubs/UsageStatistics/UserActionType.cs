// Stand-in for the kinds of the current user's actions that the usage statistics register.

namespace Gardalor
{
    public enum UserActionType
    {
        OpeningSearchCameraCross,
        ClosingSearchCameraCross
    }
}
