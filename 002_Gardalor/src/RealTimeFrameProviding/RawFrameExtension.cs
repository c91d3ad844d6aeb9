/*
 * Extension helpers over raw frames: adding or removing one consumer on each frame's undecoded
 * data, classifying a frame by type and encoding format, and checking that a sequence forms a
 * dependency chain. The combined predicates build on the four single-format checks, and
 * IsCorrectDepends relies on IsDependentFrame.
 */
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    public static class RawFrameExtension
    {
        public static void DelConsumersForIEnumerable(this IEnumerable<RawFrame> list)
        {
            // Removes exactly one consumer per frame, matching one earlier
            // AddConsumersForIEnumerable over the same frames.
            foreach (var frame in list) frame.UndecodedData.DelConsumers(1);
        }

        public static void AddConsumersForIEnumerable(this IEnumerable<RawFrame> list)
        {
            foreach (var frame in list) frame.UndecodedData.AddConsumers(1);
        }


        public static bool IsDependentFrame(this RawFrame rawFrame)
        {
            return rawFrame.IsH264_P_OrMpeg4_P();
        }

        public static bool IsVideoFrame(this RawFrame rawFrame)
        {
            return rawFrame.FrameType == FrameTypes.Picture;
        }

        public static bool IsSoundFrame(this RawFrame rawFrame)
        {
            return rawFrame.FrameType == FrameTypes.Sound;
        }

        public static bool IsMjpeg(this RawFrame rawFrame)
        {
            return rawFrame.EncodingFormat == FrameEncodingFormats.MJPEG;
        }

        public static bool IsMpeg4(this RawFrame rawFrame)
        {
            return rawFrame.IsMpeg4_I() || rawFrame.IsMpeg4_P();
        }

        public static bool IsMpeg4_I(this RawFrame rawFrame)
        {
            return rawFrame.EncodingFormat == FrameEncodingFormats.MPEG4_I;
        }

        public static bool IsMpeg4_P(this RawFrame rawFrame)
        {
            return rawFrame.EncodingFormat == FrameEncodingFormats.MPEG4_P;
        }

        public static bool IsH264_I_OrMpeg4_I(this RawFrame rawFrame)
        {
            return rawFrame.IsH264_I() || rawFrame.IsMpeg4_I();
        }

        public static bool IsH264_P_OrMpeg4_P(this RawFrame rawFrame)
        {
            return rawFrame.IsH264_P() || rawFrame.IsMpeg4_P();
        }

        public static bool IsH264(this RawFrame rawFrame)
        {
            return rawFrame.IsH264_I() || rawFrame.IsH264_P();
        }

        public static bool IsH264_I(this RawFrame rawFrame)
        {
            return rawFrame.EncodingFormat == FrameEncodingFormats.H264_I;
        }

        public static bool IsH264_P(this RawFrame rawFrame)
        {
            return rawFrame.EncodingFormat == FrameEncodingFormats.H264_P;
        }

        public static bool IsH264OrMpeg4(this RawFrame rawFrame)
        {
            return rawFrame.IsMpeg4() || rawFrame.IsH264();
        }

        public static bool IsCorrectDepends(this IEnumerable<RawFrame> list)
        {
            RawFrame prevFrame = null;
            foreach (var nextFrame in list)
            {
                if (prevFrame == null)
                {
                    if (!nextFrame.IsDependentFrame())
                    {
                        prevFrame = nextFrame;
                        continue;
                    }
                    return false;
                }
                if (!nextFrame.IsDependentFrame())
                    return false;
                // A missing PrevFrameId fails, as does a link to any frame but the one just
                // before.
                if (!nextFrame.PrevFrameId.HasValue || nextFrame.PrevFrameId != prevFrame.Id)
                    return false;
                prevFrame = nextFrame;
            }
            return true;
        }
    }
}
