/*
 * Wraps the outcome of an archive frame request: when a result exists it stores the raw buffer and
 * its dimensions and decodes that buffer at once through the supplied service; otherwise only
 * HaveResult is set.
 */
using System;
using MacroscopSDK;

namespace Gardalor.GUI {
	public class GetArchiveFrameResult {
		public GetArchiveFrameResult(IFrameDecodingService frameDecodingService, bool haveResult, int? width = null, int? height = 0, int? stride = null, byte[] data = null) {
			if (frameDecodingService == null) {
				throw new ArgumentNullException(nameof(frameDecodingService));
			}
			HaveResult = haveResult;
			if (HaveResult == false) {
				return;
			}
			Data = data;
			// Any missing dimension becomes 0 before it is passed to the decoder.
			Stride = stride ?? 0;
			Height = height ?? 0;
			Width = width ?? 0;
			DecodedVideoFrame = frameDecodingService.GetDecodedFrame(data, Width, Height);
		}
		public bool HaveResult { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int Stride { get; private set; }
		public byte[] Data { get; private set; }
		public IDecodedVideoFrame DecodedVideoFrame { get; private set; }
    }
}
