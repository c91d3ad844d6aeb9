/*
 * Gathers per-viewer video statistics from two frame paths, receive and decode, into rolling flow
 * statistics guarded by _lockObject. It formats them into a one-line summary (GetStatisticString)
 * and a multi-line debug text (GetDebugStatisticString). The debug text also reads render timings
 * from the SingleRenderStatisctic that Initialize creates. Writers take the lock; both string
 * builders read without it and rely on volatile fields and Volatile reads. Before Initialize, the
 * debug text is empty.
 */
using System;
using Gardalor.Buffering;
using Gardalor.Util;
using System.Text;
using System.Threading;
using Gardalor;
using Gardalor.GUI.Video;
using Localization;

namespace Gardalor.GUI
{
	public class ViewerStatisticHolder
	{
		public volatile bool IsShouldCheckIsDecodedAnyFrame;
		
		/// <summary>
		/// Set once on the first decoded frame, together with that frame's size; it is public, so
		/// outside code may reset it.
		/// </summary>
		public volatile bool IsDecodedAnyFrame;
		
		public volatile int IsDecodedFirstFrameWidth;
		
		public volatile int IsDecodedFirstFrameHeight;
		
		/// <summary>
		/// Invoked synchronously inside the lock on the decoding caller's thread, so a slow handler
		/// delays frame processing.
		/// </summary>
		public volatile Action OnDecodedFirstFrame;

		private volatile string _videoEncodingFormat = string.Empty;
		
		private volatile bool _isVideoHasBFrames;
		
		/// <summary>
		/// Largest GOV length seen plus one; it only grows and, like the format and B-frame flag,
		/// survives ClearStatistics.
		/// </summary>
		private volatile int _videoMaxGov;
		
		private volatile int _originalVideoWidth;
		
		private volatile int _originalVideoHeight;
		
		private volatile int _videoWidth;
		
		private volatile int _videoHeight;
		
		private volatile bool _videoIsH264DecoderAccel;
		
		/// <summary>
		/// A double cannot be declared volatile, so these two are accessed through Volatile.Write
		/// and Volatile.Read instead.
		/// </summary>
		private double _videoH264DecodeAvgDelayMs;
		
		private double _videoH264DecodeMaxDelayMs;
		
		private SingleRenderStatisctic _renderStatisctic;
		
		public void Initialize(IRenderableCell renderableCell, IGlobalRenderService globalRenderService)
		{
			this._renderStatisctic = new SingleRenderStatisctic(renderableCell, globalRenderService);
		}
		
		/// <summary>
		/// Clears only the four flow collections; scalar fields such as sizes, format and max GOV
		/// keep their last values.
		/// </summary>
		public void ClearStatistics()
		{
			lock (this._lockObject)
			{
				this._frameTimestampStatistics.Clear();
				this._frameReceiverStatistics.Clear();
				this._frameDecodeStatistics.Clear();
				this._receiveFrameSizeStatistics.Clear();
			}
		}
		
		public void CalculateDecodeStatistics(VideoFrame frame)
		{
			lock (this._lockObject)
			{
				if (!this.IsDecodedAnyFrame)
				{
					this.IsDecodedAnyFrame = true;
					this.IsDecodedFirstFrameWidth = frame.GetWidth();
					this.IsDecodedFirstFrameHeight = frame.GetHeight();
					// Copying to a local before the null check keeps a concurrent unsubscribe from
					// causing a null call.
					Action onDecodedFirstFrame = this.OnDecodedFirstFrame;
					if (onDecodedFirstFrame != null)
					{
						onDecodedFirstFrame();
					}
				}
				this._videoIsH264DecoderAccel = frame.IsHardwareDecoded();
				Volatile.Write(ref this._videoH264DecodeAvgDelayMs, frame.GetDecodeAvgDelayMs());
				Volatile.Write(ref this._videoH264DecodeMaxDelayMs, frame.GetDecodeMaxDelayMs());
				// The decode flow records the time of this call, not a time carried by the frame.
				this._frameDecodeStatistics.Add(DateTime.UtcNow);
				this._originalVideoWidth = frame.GetOriginalWidth();
				this._originalVideoHeight = frame.GetOriginalHeight();
				this._videoWidth = frame.GetWidth();
				this._videoHeight = frame.GetHeight();
			}
		}
		
		public void CalculateReceiveStatisticsAndChangeAvgDelay(VideoFrame frame)
		{
			lock (this._lockObject)
			{
				FrameEncodingFormats frameEncodingFormats = frame.GetEncodingFormat();
				
				// Sticky: once any frame reports B-frames, "(B)" stays in the summary.
				if (EncodingFormatHelper.HasBFrames(frameEncodingFormats))
				{
					this._isVideoHasBFrames = true;
				}
				
				this._videoEncodingFormat = EncodingFormatHelper.GetFormatName(frameEncodingFormats);
				
				// A GOV length of 29 stores 30; zero or negative lengths are ignored.
				if (frame.GetGovLength() > 0 && this._videoMaxGov < frame.GetGovLength() + 1)
				{
					this._videoMaxGov = frame.GetGovLength() + 1;
				}
				
				this._frameTimestampStatistics.Add(frame.GetTimestamp());
				this._frameReceiverStatistics.Add(frame.GetReceiveTime());
				
				this._receiveFrameSizeStatistics.Add((double)frame.GetDataSize());
			}
		}
		
		public string GetStatisticString(bool showMaxGov = false)
		{
			try
			{
				// Nothing is shown unless the frame-size statistics report actual for 5000.
				if (!this._receiveFrameSizeStatistics.IsStatisticsActual(5000))
				{
					return string.Empty;
				}
				
				string videoEncodingFormat = this._videoEncodingFormat + (this._videoIsH264DecoderAccel ? "(HW)" : "") + (this._isVideoHasBFrames ? "(B)" : "");
				double frames = this._frameTimestampStatistics.Avg;
				
				// The average is treated as milliseconds between frames; e.g. 40 gives 25 fps, and
				// 0 gives 0.
				frames = frames > 0? 1000.0/frames : 0;
				
				double bitRate = 0;
				
				if (frames > 0 && this._receiveFrameSizeStatistics.IsStatisticsActual(5000))
				{
					// Average frame size × fps ÷ 1024² × 8; e.g. 20480 × 25 gives about 3.9, shown
					// with BitRateUnit.
					bitRate = (this._receiveFrameSizeStatistics.Avg*frames / 1024 / 1024) * 8;
				}

				string realFormat = $"{videoEncodingFormat} {_originalVideoWidth}x{_originalVideoHeight} {frames:00.0}{Strings.Configurator.VideoFrameViewer.FrameRateUnit} {bitRate:0.0}{Strings.Configurator.VideoFrameViewer.BitRateUnit}{(showMaxGov ? $" {"GOV="}{_videoMaxGov}" : "")}";
				
				return realFormat;
			}
			catch (Exception e)
			{
				// Formatting errors are logged and the summary falls back to an empty string.
				Logger.LogError(e, "fdifdkdmfkfd");
			}
			
			return string.Empty;
		}
		
		public string GetDebugStatisticString()
		{
			if (!this.CalculateDebugInfo)
			{
				return string.Empty;
			}
			
			StringBuilder sb = new StringBuilder();
			
			this.GetDebugStatisticStringInternal(sb);
			
			return sb.ToString();
		}

		private void GetDebugStatisticStringInternal(StringBuilder sb)
		{
			try
			{
				SingleRenderStatisctic renderStatisctic = this._renderStatisctic;
				// Null until Initialize has run.
				if (renderStatisctic == null)
				{
					return;
				}
				
				DateTimeFlowStatistics currentRenderingStatistics = renderStatisctic.GetCurrentRenderingStatistics();
				
				if (currentRenderingStatistics == null)
					return;
				
				// The decoder delay line appears only for hardware-decoded video.
				if (_videoIsH264DecoderAccel)
				{
					var videoH264DecodeAvgDelayMs = Volatile.Read(ref _videoH264DecodeAvgDelayMs);
					var videoH264DecodeMaxDelayMs = Volatile.Read(ref _videoH264DecodeMaxDelayMs);

					sb.Append($"HW :{videoH264DecodeAvgDelayMs:00.0}|{videoH264DecodeMaxDelayMs:00.0}");
				}
				
				var rcvAvg = this._frameReceiverStatistics.Avg;
				var rcvMax = this._frameReceiverStatistics.Max;
				var rcvMin = this._frameReceiverStatistics.Min;
				
				// A line break is added only after the HW line, so otherwise "Rcv" opens the text.
				if (sb.Length > 0)
						sb.Append(Environment.NewLine);
				
				sb.Append($"Rcv:{rcvMax:000}|{rcvAvg:000}|{rcvMin:000}");
				
				var dcdAvg = this._frameDecodeStatistics.Avg;
				var dcdMax = this._frameDecodeStatistics.Max;
				var dcdMin = this._frameDecodeStatistics.Min;
				
				sb.Append($" Dec:{dcdMax:000}|{dcdAvg:000}|{dcdMin:000}");
				
				var drwAvg = currentRenderingStatistics.Avg;
				var drwMax = currentRenderingStatistics.Max;
				var drwMin = currentRenderingStatistics.Min;
				
				sb.AppendLine();
				sb.Append($"Draw : {drwMax:000}|{drwAvg:000}|{drwMin:000}, Width: {_videoWidth}, Height: {_videoHeight}");
				
				// Same conversion as the summary: average milliseconds per render call becomes
				// calls per second.
				var renderInvokeStat = this._renderStatisctic.RenderingInvokeStatistics.Avg;
				
				if (renderInvokeStat > 0)
					renderInvokeStat = 1000.0 / renderInvokeStat;
				
				sb.AppendLine();
				
				sb.Append($"Render: {renderInvokeStat:000}fps (lag={this._renderStatisctic.RenderingInvokeStatistics.Max:00}," +
				          $"dx={this._renderStatisctic.RenderingDirectXStatistics.Max:00},invk={this._renderStatisctic.InvokeStatistics.Max:00}," +
				          $"thrd={this._renderStatisctic.RenderingThreadStatistics.Max:00})");
				
				var s1 = this._renderStatisctic.GetCurrentExceed60MsStatistic();
				var s2 = this._renderStatisctic.GetCurrentExceed70MsStatistic();
				var s3 = this._renderStatisctic.GetCurrentExceed80MsStatistic();
				
				// Average × window capacity turns each exceed statistic into a count over the
				// window; e.g. 0.1 × 100 gives 10.
				var exc60 = s1.Avg * s1.MaxElementsCount;
				var exc70 = s2.Avg * s2.MaxElementsCount;
				var exc80 = s3.Avg * s3.MaxElementsCount;
				
				var delay = this._renderStatisctic.GetCurrentDelayStatistic();

				// Static counter shared by all DelayBuffer<VideoFrame> instances; taking it modulo
				// 10000 keeps it to at most four digits.
				var shrinkedCount =
					Interlocked.Read(ref DelayBuffer<VideoFrame>.ShrinkedCount)%10000;

				sb.AppendLine();
				// A null delay statistic renders as an empty Delay value.
				sb.Append($"Stat:{exc60:000}|{exc70:000}|{exc80:000},Delay={delay?.Avg:000},Skip={shrinkedCount:00}");
			}
			catch (Exception e)
			{
				// Text appended before the exception is still returned by GetDebugStatisticString.
				Logger.LogError(e, "fdkfdkmgjmfdfdkfd");
			}
		}

		private readonly DateTimeFlowStatistics _frameTimestampStatistics = new(5000d, 5, 3000);
		private readonly DateTimeFlowStatistics _frameReceiverStatistics = new(5000d, 5, 3000);
		private readonly DateTimeFlowStatistics _frameDecodeStatistics = new(5000d, 5, 3000);
		private readonly DoubleFlowStatistics _receiveFrameSizeStatistics = new(250, 5, 3000);
		
		public bool CalculateDebugInfo { get; set; } = true;

		/// <summary>
		/// Serialises the two Calculate methods and ClearStatistics; the string builders do not
		/// take it.
		/// </summary>
		private readonly object _lockObject = new object();
	}
}
