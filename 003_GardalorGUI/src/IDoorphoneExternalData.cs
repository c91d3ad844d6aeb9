/*
 * Reports whether the doorphone feature is available.
 */
namespace Gardalor.GUI
{
    public interface IDoorphoneExternalData
    {
        bool DoorphoneAvaliable { get; }
    }
}
