/*
 * Ways to end or restart the client, from reload and relogin to hard termination.
 */
namespace Gardalor.GUI
{
    public interface IClientTerminator
    {
        void Reload();

        void Relogin();

        void ExitByUser(bool checkUserCanClose = true);

        void Terminate();

        void HardTerminate();
    }
}
