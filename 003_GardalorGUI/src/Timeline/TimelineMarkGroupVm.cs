/*
 * Represents one timeline mark that stands for several combined marks, keeping its own copy of
 * them and a group type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI.Timeline
{
	internal class TimelineMarkGroupVm : TimelineMarkVm
	{
		public TimelineMarkGroupVm(Guid cameraId, DateTime eventUtcTime, List<TimelineMarkVm> marksToCombine, TimelineMarkGroupType groupType) : base(cameraId, eventUtcTime)
		{
			// ToList copies the list, so later changes to the caller's list do not alter the
			// group.
			GroupedMarks = marksToCombine.ToList();
			MarkGroupType = groupType;
		}

		public List<TimelineMarkVm> GroupedMarks { get; }
		public TimelineMarkGroupType MarkGroupType { get; }

		public override bool Equals(TimelineMarkVm markVm)
		{
			if (markVm == null)
			{
				return false;
			}

			if (markVm.MarkId == MarkId)
			{
				return true;
			}

			// A mark also matches when its id equals any grouped mark's id, so the group is found
			// by searching for a member.
			return GroupedMarks.FirstOrDefault(mark => mark.MarkId == markVm.MarkId) != null;
		}
	}
}
