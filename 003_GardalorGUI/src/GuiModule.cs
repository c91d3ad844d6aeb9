/*
 * Plugs the GUI into the module system. It declares no sub-modules. It registers five
 * interface-to-implementation pairs with the service registrator: the GUI module service, the
 * action settings control factory, the global render service, the SDK GUI factory and client cloud
 * authentication.
 */
namespace Gardalor.GUI
{
    using System.Windows;

    using global::Gardalor.Action_;
    using GUI.Action_;
    using GUI.Authentication.Cloud;

    using global::GUISDK;

    public class GuiModule : global::ModuleBase
    {
        #region Public Methods and Operators

        /// <summary>
        /// Left empty because this module has no sub-modules to register.
        /// </summary>
        public override void RegisterSubModules(global::IModuleRegistrator moduleRegistrator, global::IModuleEnvironment environment)
        {
        }

        public override void RegisterServices(global::IServiceRegistrator serviceRegistrator, global::IModuleEnvironment environment)
        {
            serviceRegistrator.Register<global::IGuiModuleService, global::GuiModuleService>();
            serviceRegistrator.Register<IActionSettingsControlFactory, ActionSettingsControlFactory>();
            serviceRegistrator.Register<IGlobalRenderService, GlobalRenderService>();
            serviceRegistrator.Register<ISdkGuiFabric, SdkGuiFabric>();
            serviceRegistrator.Register<IClientCloudAuthenticator, ClientCloudAuthenticator>();
        }

        #endregion
    }
}
