/*
 * Callback type that receives a requested start and end time and the list of start/end fragment
 * pairs found in that span.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.Archiving
{
  public delegate void AsyncGetFragmentsResult(DateTime startTime, DateTime endTime, List<Tuple<DateTime, DateTime>> fragments);
}
