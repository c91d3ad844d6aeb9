public class GuiModuleService : IGuiModuleService
{
}
