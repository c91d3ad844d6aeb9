using System.Collections.Generic;

namespace Gardalor.GUI
{
    internal abstract class CodecsHelper<TCodec>
    {
        public List<TCodec> Codecs { get; protected set; }

        public abstract void ApplyToAviSettings(ArchiveExportAviSettings settings);
    }
}
