namespace Gardalor.Threading
{
    public interface IExecutionContextFactory
    {
        IExecutionContext CreateForDesignerWindow();
    }
}
