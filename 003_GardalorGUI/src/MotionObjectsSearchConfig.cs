/*
 * Keeps the motion search state stored in the session: the saved patterns, the list of checked
 * Guids and the cross-camera results. The collections are exposed read-only so callers edit them
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Gardalor.Archiving.InteractiveSearch;

namespace Gardalor.GUI
{
	//пороттестсессия
	[Serializable]
	[GardalorSerializable]
	public class MotionObjectsSearchConfig
	{
		[OptionalField]
		private readonly List<MotionObjectPattern> patternsList = new List<MotionObjectPattern>();
		[OptionalField]
		private readonly List<Guid> checkedPatterns = new List<Guid>();
		[OptionalField]
        private CrossCameraResults crossCameraResults = new CrossCameraResults();

		public List<MotionObjectPattern> Patterns
		{
			get { return patternsList; }
		}

		public List<Guid> CheckedPatterns
		{
			get { return checkedPatterns; }
		}

		public CrossCameraResults CrossCameraResults
	    {
            get { return crossCameraResults; }
	    }

		[OnDeserialized]
		private void OnDeserializedMethod(StreamingContext context)
		{
            // Data saved before this field existed loads it as null, so an empty result set is
            // created here.
            if (crossCameraResults == null)
            {
                crossCameraResults = new CrossCameraResults();
            }
		}
	}
}
