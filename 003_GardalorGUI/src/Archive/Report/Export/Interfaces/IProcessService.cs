namespace Gardalor.GUI.Archive.Report.Export.Interfaces
{
    internal interface IProcessService
    {
        void Start(string path);
    }
}
