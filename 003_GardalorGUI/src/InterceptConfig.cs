/*
 * Holds only a private pattern map that nothing reads; it stays as the type of Session's
 * interceptConfig field.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    //пороттестсессия
    [Serializable]
    [GardalorSerializable]
    public class InterceptConfig
    {
        [Obsolete("Не используется с 10.04.12")]
        private Dictionary<InterceptPattern, List<Guid>> patterns = new Dictionary<InterceptPattern, List<Guid>>();
    }
}
