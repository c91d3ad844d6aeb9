namespace Gardalor.GUI.AutoUpdate
{
    public interface IAutoUpdateService
    {
        void ProcessUpdate(global::IGardalorClientServerCredentials credentials);

        void NotifyAboutUnsuccessfullUpdate();
    }
}
