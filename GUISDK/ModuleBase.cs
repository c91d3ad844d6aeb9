public abstract class ModuleBase
{
    public abstract void RegisterSubModules(IModuleRegistrator moduleRegistrator, IModuleEnvironment environment);

    public abstract void RegisterServices(IServiceRegistrator serviceRegistrator, IModuleEnvironment environment);
}
