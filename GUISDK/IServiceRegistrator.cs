public interface IServiceRegistrator
{
    void Register<TService, TImplementation>() where TImplementation : class, TService;
}
