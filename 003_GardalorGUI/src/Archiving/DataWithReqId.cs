using System;

namespace Gardalor.Archiving
{
    public class DataWithReqId
    {
        public Guid reqId;
    }
}
