using System;

namespace Gardalor.Archiving.ArchiveExport
{
    public class ExportArchiveFinishEventArgs : EventArgs
    {
        private readonly bool _isTimeStampPresent;

        public ExportArchiveFinishEventArgs(int exportedFramesCount, string resultExportFileName, bool isTimeStampPresent)
        {
            ExportedFramesCount = exportedFramesCount;
            ResultExportFileName = resultExportFileName;
            _isTimeStampPresent = isTimeStampPresent;
        }

        public int ExportedFramesCount { get; }

        public string ResultExportFileName { get; }

        public bool IsTimeStampPresent()
        {
            return _isTimeStampPresent;
        }
    }
}
