using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Gardalor.GUI.ArchiveMarks
{
    internal interface IArchiveMarksFinder
    {
        Task<List<CustomArchiveMarkEvent>> FindArchiveMarksAsync(DateTime fromUtcTime, DateTime toUtcTime);
    }
}
