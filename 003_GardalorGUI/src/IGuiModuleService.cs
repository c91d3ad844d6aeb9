public interface IGuiModuleService
{
}
