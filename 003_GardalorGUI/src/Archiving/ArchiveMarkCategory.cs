using System;

namespace Gardalor.Archiving
{
    public class ArchiveMarkCategory
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
