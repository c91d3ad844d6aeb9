using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Gardalor.Util;

namespace Gardalor.GUI
{
    public class GlobalRenderService : IGlobalRenderService, IRenderStatisticProvider, IRenderStatisticCollector, IDisposable
    {
        private const int StatisticWindowMs = 5000;
        private const int StatisticMinCount = 5;
        private const int StatisticMaxCount = 3000;

        private readonly object _lock = new object();
        private readonly List<IRenderableCell> _cells = new List<IRenderableCell>();
        private readonly Dictionary<Guid, CellStatistics> _cellStatistics = new Dictionary<Guid, CellStatistics>();
        private ThreadWrapper _renderThread;
        private volatile bool _isCalculateDebugStatistics;

        public GlobalRenderService()
            : this(10)
        {
        }

        public GlobalRenderService(int globalRenderSleepTimeMs)
        {
            GlobalRenderSleepTimeMs = globalRenderSleepTimeMs;
        }

        public int GlobalRenderSleepTimeMs { get; }

        public IRenderStatisticProvider RenderStatisticProvider => this;

        public DateTimeFlowStatistics RenderingInvokeStatistics { get; } = NewDateTimeStatistics();

        public DoubleFlowStatistics RenderingDirectXStatistics { get; } = NewDoubleStatistics();

        public DoubleFlowStatistics InvokeStatistics { get; } = NewDoubleStatistics();

        public DateTimeFlowStatistics RenderingThreadStatistics { get; } = NewDateTimeStatistics();

        public void AddToRendering(IRenderableCell renderableCell)
        {
            if (renderableCell == null)
                throw new ArgumentNullException(nameof(renderableCell));

            lock (_lock)
            {
                if (_cells.Contains(renderableCell))
                    return;
                _cells.Add(renderableCell);
                _cellStatistics[renderableCell.Id] = new CellStatistics();
                if (_renderThread == null)
                {
                    _renderThread = ThreadWrapper.Run(RenderThread, "Global render thread");
                }
            }
        }

        public void RemoveFromRendering(IRenderableCell renderableCell)
        {
            ThreadWrapper stoppedThread = null;
            lock (_lock)
            {
                if (renderableCell == null || !_cells.Remove(renderableCell))
                    return;
                _cellStatistics.Remove(renderableCell.Id);
                if (_cells.Count == 0)
                {
                    stoppedThread = _renderThread;
                    _renderThread = null;
                }
            }
            stoppedThread?.InterruptAndStop();
        }

        public void SetIsCalculateDebugStatistic(bool isCalculateDebugStatistics)
        {
            _isCalculateDebugStatistics = isCalculateDebugStatistics;
        }

        public void RenderOnce(DateTime nowUtc)
        {
            IRenderableCell[] cells;
            lock (_lock)
            {
                cells = _cells.ToArray();
            }
            RenderingThreadStatistics.Add(nowUtc);
            var passWatch = Stopwatch.StartNew();
            foreach (var cell in cells.Where(c => c.IsReadyForRendering))
            {
                var cellWatch = Stopwatch.StartNew();
                try
                {
                    cell.RenderBufferedVideoFrame(nowUtc, this);
                }
                catch (Exception ex)
                {
                    ex.ReportError("Rendering of a video cell failed");
                }
                InvokeStatistics.Add(cellWatch.Elapsed.TotalMilliseconds, nowUtc);
            }
            RenderingDirectXStatistics.Add(passWatch.Elapsed.TotalMilliseconds, nowUtc);
            RenderingInvokeStatistics.Add(nowUtc);
        }

        public void Collect(IRenderableCell renderableCell, DateTime timeStamp)
        {
            if (!_isCalculateDebugStatistics || renderableCell == null)
                return;
            CellStatistics statistics;
            lock (_lock)
            {
                if (!_cellStatistics.TryGetValue(renderableCell.Id, out statistics))
                    return;
            }
            statistics.Collect(DateTime.UtcNow, timeStamp);
        }

        public DateTimeFlowStatistics GetCurrentRenderingStatistics(IRenderableCell renderableCell)
        {
            return Find(renderableCell)?.Rendering;
        }

        public DoubleFlowStatistics GetCurrentExceed60MsStatistic(IRenderableCell renderableCell)
        {
            return Find(renderableCell)?.Exceed60Ms;
        }

        public DoubleFlowStatistics GetCurrentExceed70MsStatistic(IRenderableCell renderableCell)
        {
            return Find(renderableCell)?.Exceed70Ms;
        }

        public DoubleFlowStatistics GetCurrentExceed80MsStatistic(IRenderableCell renderableCell)
        {
            return Find(renderableCell)?.Exceed80Ms;
        }

        public DoubleFlowStatistics GetCurrentDelayStatistic(IRenderableCell renderableCell)
        {
            return Find(renderableCell)?.Delay;
        }

        public void Dispose()
        {
            ThreadWrapper thread;
            lock (_lock)
            {
                thread = _renderThread;
                _renderThread = null;
                _cells.Clear();
                _cellStatistics.Clear();
            }
            thread?.InterruptAndStop();
        }

        private CellStatistics Find(IRenderableCell renderableCell)
        {
            if (!_isCalculateDebugStatistics || renderableCell == null)
                return null;
            lock (_lock)
            {
                return _cellStatistics.TryGetValue(renderableCell.Id, out var statistics) ? statistics : null;
            }
        }

        private void RenderThread(ThreadArgs threadArgs)
        {
            while (threadArgs.IsNotCanceled)
            {
                RenderOnce(DateTime.UtcNow);
                Thread.Sleep(GlobalRenderSleepTimeMs);
            }
        }

        private static DateTimeFlowStatistics NewDateTimeStatistics()
        {
            return new DateTimeFlowStatistics(StatisticWindowMs, StatisticMinCount, StatisticMaxCount);
        }

        private static DoubleFlowStatistics NewDoubleStatistics()
        {
            return new DoubleFlowStatistics(StatisticWindowMs, StatisticMinCount, StatisticMaxCount);
        }

        private class CellStatistics
        {
            private DateTime? _lastRender;

            public readonly DateTimeFlowStatistics Rendering = NewDateTimeStatistics();
            public readonly DoubleFlowStatistics Exceed60Ms = NewDoubleStatistics();
            public readonly DoubleFlowStatistics Exceed70Ms = NewDoubleStatistics();
            public readonly DoubleFlowStatistics Exceed80Ms = NewDoubleStatistics();
            public readonly DoubleFlowStatistics Delay = NewDoubleStatistics();

            public void Collect(DateTime nowUtc, DateTime frameTime)
            {
                lock (this)
                {
                    Rendering.Add(nowUtc);
                    if (_lastRender.HasValue)
                    {
                        double interval = (nowUtc - _lastRender.Value).TotalMilliseconds;
                        Exceed60Ms.Add(interval > 60 ? 1 : 0, nowUtc);
                        Exceed70Ms.Add(interval > 70 ? 1 : 0, nowUtc);
                        Exceed80Ms.Add(interval > 80 ? 1 : 0, nowUtc);
                    }
                    _lastRender = nowUtc;
                    Delay.Add((nowUtc - frameTime).TotalMilliseconds, nowUtc);
                }
            }
        }
    }
}
