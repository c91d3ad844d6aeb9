public interface IModuleRegistrator
{
}
