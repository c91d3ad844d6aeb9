/*
 * Draws motion-detection overlays for a WPF element by keeping a VisualCollection of child
 * visuals, two of which are the drawing layers. ProcessMDdata and ClearRects queue motion events
 * and clear requests under one lock. DrawBufferedCustomObjects takes the queued items that are due
 * relative to LastDrawFrameTime and schedules drawing through Invoking.BeginInvokeIfRequired.
 * DrawMDdata scales rectangles and a cell grid to the parent's actual size, and DrawClearRects
 * empties both layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Gardalor.RealTimeFrameProviding;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    public class VisualsRender
    {
        private readonly FrameworkElement _parent;
        /// <summary>
        /// The parent is the collection's owner, so visuals added here become visual children of
        /// that element.
        /// </summary>
        private readonly VisualCollection _children;

        readonly object _rectLocker = new object();
        private readonly Queue<MotionDetectionEvent> _mdResults = new Queue<MotionDetectionEvent>();
        private readonly Queue<DateTime> _clearRectsResults = new Queue<DateTime>();

        private readonly DrawingVisual _mdVisual = new DrawingVisual();
        private readonly DrawingVisual _fdVisual = new DrawingVisual();
        /// <summary>
        /// Set by the caller; queued items whose time is at or before it count as due for drawing.
        /// </summary>
        public DateTime LastDrawFrameTime;

        private bool _combineMotionRects = true;
        public bool CombineMotionRects
        {
            get { return _combineMotionRects; }
            set { _combineMotionRects = value; }
        }

        public VisualsRender(FrameworkElement parent)
        {
            _parent = parent;
            _children = new VisualCollection(_parent);
        }

        public void AddStandartVisuals()
        {
            AddVisual(_mdVisual);
            AddVisual(_fdVisual);
        }
        
        public int VisualChildrenCount
        {
            get { return _children.Count; }
        }

        public Visual GetVisualChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// Motion rectangles share this one-pixel pen, while color-map cells get new three-pixel
        /// pens.
        /// </summary>
        private static readonly Pen MdPen = new Pen(Brushes.Red, 1);

        /// <summary>
        /// Drops pending queued data only; content already drawn stays until the layers are redrawn
        /// or cleared.
        /// </summary>
        public void Clear()
        {
                lock (_rectLocker)
                {
                    _mdResults.Clear();
                    _clearRectsResults.Clear();
                }
        }
        /// <summary>
        /// Passing true puts both drawing layers back after the clear, so later draws still have a
        /// target in the collection.
        /// </summary>
        public void ClearVisual(bool addStandartVisuals = true)
        {
                _children.Clear();
            if (addStandartVisuals)
                AddStandartVisuals();
        }
        public void AddVisual(Visual visual)
        {
                _children.Add(visual);
        }

        public void ClearRects()
        {
            lock (_rectLocker)
            {
                // Drops the oldest entries while there are more than 200, or until the last entry
                // is no earlier than the first; for example, times 10, 12, 5 lose 10 and then 12.
                while (_clearRectsResults.Count > 200 ||
                    (_clearRectsResults.Count > 0 &&
                    _clearRectsResults.Last() < _clearRectsResults.First()))
                    _clearRectsResults.Dequeue();
                _clearRectsResults.Enqueue(DateTime.UtcNow);
                // A clear request also discards pending motion events, so nothing queued before it
                // is drawn afterwards.
                _mdResults.Clear();
            }
        }
        public void ProcessMDdata(bool canDrawData, MotionDetectionEvent e)
        {
            if (!canDrawData)
                return;

            lock (_rectLocker)
            {
                // Same trimming as in ClearRects, except that a null entry at either end stops the
                // time-order check.
                while(_mdResults.Count > 200 ||
                    (_mdResults.Count > 0 &&
                    _mdResults.First() != null &&
                    _mdResults.Last() != null &&
                    _mdResults.Last().EventTime < _mdResults.First().EventTime))
                    _mdResults.Dequeue();
                _mdResults.Enqueue(e);
            }
        }

        private void DrawMDdata(MotionDetectionEvent e)
        {
            try
            {
                // With CombineMotionRects set, overlapping rectangles may be merged before
                // drawing; otherwise they are drawn as received.
                var rects = _combineMotionRects ? e.MorionObjectsRects.CombineOverlaped() : e.MorionObjectsRects;
                // RenderOpen replaces the layer's content, so an event with neither rectangles nor
                // a color map leaves the previous drawing in place.
                if ((rects != null && rects.Length > 0) || (e.ColorMap != null && e.ColorMap.Length > 0))
                {
                    using (var dc = _mdVisual.RenderOpen())
                    {
                        // Rectangle coordinates are fractions of the parent's size: X 0.25 on an
                        // 800-wide element starts at 200.
                        var w = _parent.ActualWidth;
                        var h = _parent.ActualHeight;
                        if (rects != null && rects.Length > 0)
                            foreach (var r in rects)
                                dc.DrawRectangle(null, MdPen, new Rect(r.X * w, r.Y * h, r.Width * w, r.Height * h));
                        if (e.ColorMap != null && e.Width > 0 && e.Height > 0 && w > 0 && h > 0)
                        {
                            // ColorMap is a row-major grid read at column + row * Width; an
                            // 800x600 element with a 16x12 grid gives 50x50 cells.
                            var rowCount = e.Height;
                            var columnCount = e.Width;

                            var map = e.ColorMap;
                            var cubeH = h / e.Height;
                            var cubeW = w / e.Width;

                            for(var row = 0; row<rowCount; row++)
                            {
                                for(var column = 0; column<columnCount; column++)
                                {
                                    var c = map[column + row * e.Width];
                                    // Cells with value 0 or below are skipped, 1 draws blue and
                                    // any higher value draws red.
                                    if (c > 0)
                                    {
                                        var rect = new Rect(cubeW * column, cubeH * row, cubeW, cubeH);
                                        var pen = c == 1 ? new Pen(Brushes.Blue, 3) : new Pen(Brushes.Red, 3);
                                        dc.DrawRectangle(null, pen, rect);
                                    }
                                }
                            }
                        }
                        dc.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.LocalLog("dfidfkdfmvdlffldbl");
            }
        }

        /// <summary>
        /// Opening and immediately closing a render context leaves each layer empty.
        /// </summary>
        void DrawClearRects()
        {
            try
            {
                _mdVisual.RenderOpen().Close();
                _fdVisual.RenderOpen().Close();
            }
            catch (Exception exc)
            {
                exc.LocalLog("dfvfmlsffvldfmfl");
            }
        }

        public void DrawBufferedCustomObjects()
        {
            MotionDetectionEvent mdResult = null;
            DateTime? clearTime = null;
            lock(_rectLocker)
            {
                if(_mdResults.Count > 0)
                {
                    // Every due event at the front is dequeued but only the last one is kept and
                    // drawn; a null at the front stops the scan.
                    while (_mdResults.Count > 0 &&
                                _mdResults.First() != null &&
                                _mdResults.First().EventTime <= LastDrawFrameTime)
                        mdResult = _mdResults.Dequeue();
                }

                if (_clearRectsResults.Count > 0)
                {
                    // A clear request is due at or before the frame time, or once it is over three
                    // seconds old, so it still applies when LastDrawFrameTime stops advancing.
                    while (_clearRectsResults.Count > 0 &&
                        (_clearRectsResults.First() <= LastDrawFrameTime ||
                        (DateTime.UtcNow - _clearRectsResults.First()).TotalSeconds > 3))
                        clearTime = _clearRectsResults.Dequeue();
                }
            }

            // Drawing is scheduled only after the lock is released, and when both are due the
            // clear is scheduled after the motion drawing.
            if (mdResult != null)
                Invoking.BeginInvokeIfRequired(()=> DrawMDdata(mdResult));

            if (clearTime.HasValue)
                Invoking.BeginInvokeIfRequired(new Action(DrawClearRects));
        }
    }
}
