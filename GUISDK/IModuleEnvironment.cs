public interface IModuleEnvironment
{
}
