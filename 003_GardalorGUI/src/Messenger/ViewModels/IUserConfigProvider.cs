/*
 * Contract for finding a configured User by name; implementers decide the result for unknown
 * names.
 */
using Gardalor.Config;

namespace Gardalor.GUI.Messenger.ViewModels
{
    public interface IUserConfigProvider
    {
        User GetUserByName(string name);
    }
}
