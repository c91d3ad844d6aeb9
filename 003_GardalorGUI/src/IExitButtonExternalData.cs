/*
 * Reports whether the exit action is available.
 */
namespace Gardalor.GUI
{
    public interface IExitButtonExternalData
    {
        bool ExitAvaliable { get; }
    }
}
