/*
 * Names the kinds of failure an archive export can report.
 */
namespace Gardalor.GUI
{
  internal enum ExportArchiveErrorType
  {
    WhenConvertation,
    WhenCreatingAviFile,
    CantWriteFile,
    FileIsLocked
  }
}
