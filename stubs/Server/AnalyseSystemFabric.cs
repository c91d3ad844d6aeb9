// Stand-in for the client library's analysis system fabric. The server stand-in has no analysis
// system that cuts search results into clips, so it creates no clip writers; its analysis system
// reads no object indexes (see AnalyseSystem).
using System;
using Gardalor;

namespace Server
{
    public class AnalyseSystemFabric : IAnalyseSystemFabric
    {
        public IAviCreator CreateAviCreator()
        {
            throw new NotSupportedException("The server stand-in has no analysis system to cut clips.");
        }

        public IMjpegCreator CreateMjpegCreator()
        {
            throw new NotSupportedException("The server stand-in has no analysis system to cut clips.");
        }

        public IAnalyseSystem CreateAnalyseSystem()
        {
            return new AnalyseSystem();
        }
    }
}
