/*
 * Measures how well frame indexes match a sample frame. Each link's index is compared to the
 * sample's index with a strong search, and the accept or reject outcome is scored against a
 * parallel truth list in an IndexatorTestResult. The public methods look up the sample's
 * FrameIndex in FrameIndexStorage, delegate to a private worker that also writes ColorDistance
 * into each link, and attach timing statistics built from the link timestamps.
 * CalculateForTruthSamples repeats the test with each truth frame as the sample and pools the
 * results.
 */
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using FrameIndex = global::_fZykKmOJplvbtMXGzhBPjMQeYOk;
using FrameIndexStorage = global::_F70bqFOPiybDaFnivX41XtKgzeN;
using ComparerParams = global::_Kr68KbEsjkvvXHMGOQYYhNxTkXH;
using ObjectDetectMode = global::_UbJtu1EkHg4qokEVl6QVC50Y6yH;

namespace Gardalor.GUI.Tests
{
    public static class IndexatorTester
    {
        /// <summary>
        /// Uses default comparer parameters. compared receives one flag per link, in link order.
        /// </summary>
        public static IndexatorTestResult CalculateForOneSample(
            List<FramePartWithReqId> links, FramePartWithReqId sample, int samplePos,
            List<bool> truth,
            out List<bool> compared)
        {
            FrameIndex sampleIndex = FrameIndexStorage._YXTJ3wR4xgjgJZrYPPss1lHCkIm()._R7lb95jDv4WZoPjkLWBAAvl6m2tA(sample.Link.index);
            IndexatorTestResult res = CalculateForOneSample(links, sampleIndex, samplePos, truth, out compared);
            
            IndexatorTestAdditionalInfo info = CalculateAdditionalInfo(links);
            res.AdditionalInfo = info;

            return res;
        }

        /// <summary>
        /// Same as the overload above, except that compPar is forwarded to the search parameters.
        /// </summary>
        public static IndexatorTestResult CalculateForOneSample(
            List<FramePartWithReqId> links, FramePartWithReqId sample, int samplePos,
            List<bool> truth,
            out List<bool> compared, ComparerParams compPar)
        {
            FrameIndex sampleIndex = FrameIndexStorage._YXTJ3wR4xgjgJZrYPPss1lHCkIm()._R7lb95jDv4WZoPjkLWBAAvl6m2tA(sample.Link.index);
            IndexatorTestResult res = CalculateForOneSample(links, sampleIndex, samplePos, truth, out compared, compPar);

            IndexatorTestAdditionalInfo info = CalculateAdditionalInfo(links);
            res.AdditionalInfo = info;

            return res;
        }

        public static IndexatorTestResult CalculateForTruthSamples(
            List<FramePartWithReqId> links, List<bool> truth,
            out List<bool> compared)
        {
            List<IndexatorTestResult> results = new List<IndexatorTestResult>();
            int linksLen = links.Count;
            // compared starts all false and ends true for any frame accepted by at least one truth
            // sample.
            compared = GetFalseData(linksLen);
            for (int i = 0; i < linksLen; i++)
            {
                if (truth[i])
                {
                    FramePartWithReqId sample = links[i];
                    FrameIndex sampleIndex = FrameIndexStorage._YXTJ3wR4xgjgJZrYPPss1lHCkIm()._R7lb95jDv4WZoPjkLWBAAvl6m2tA(sample.Link.index);
                    List<bool> oneCompared;
                    IndexatorTestResult res = CalculateForOneSample(
                        links, sampleIndex, i,
                        truth, out oneCompared);
                    // Every position is merged, and the sample's own position is always set true,
                    // so every truth frame ends up marked true.
                    for (int j = 0; j < linksLen; j++)
                    {
                        compared[j] = compared[j] || oneCompared[j];
                    }
                    results.Add(res);
                }
            }
            // Counts from all runs are summed, not averaged, so the rates are pooled. Runs with 4
            // of 5 and 2 of 5 true positives give sensitivity 6/10.
            IndexatorTestResult averageRes = CalculateAverageResult(results);

            IndexatorTestAdditionalInfo info = CalculateAdditionalInfo(links);
            averageRes.AdditionalInfo = info;

            return averageRes;
        }

        /// <summary>
        /// compPar defaults to null, which is what the overloads without comparer parameters end up
        /// passing.
        /// </summary>
        private static IndexatorTestResult CalculateForOneSample(
            List<FramePartWithReqId> links, FrameIndex sampleIndex, int samplePos,
            List<bool> truth,
            out List<bool> compared, ComparerParams compPar = null)
        {
            int linksLen = links.Count;
            compared = GetFalseData(linksLen);
            IndexatorSearchParams searchPar = new IndexatorSearchParams(sampleIndex, ObjectDetectMode._gt3CdcDj9YfEPJLVrB1I06atCUmA);
            searchPar.StrongSearch = true;
            searchPar.comparerParams = compPar;
            IndexatorTestResult result = new IndexatorTestResult();
            // cph is passed by ref to every comparison, and its value after each call is stored as
            // that link's ColorDistance.
            double cph = 0.0;
            for (int i = 0; i < linksLen; i++)
            {
                // The sample itself is marked found with zero distance and skipped from all
                // counts, so it never scores as a true positive against itself.
                if (i == samplePos)
                {
                    links[i].Link.ColorDistance = 0.0;
                    compared[i] = true;
                    continue;
                }
                FrameIndex index = FrameIndexStorage._YXTJ3wR4xgjgJZrYPPss1lHCkIm()._R7lb95jDv4WZoPjkLWBAAvl6m2tA(links[i].Link.index);
                int similCountToAccept = searchPar.GetSimilarCountToAcceptForIndexator();
                int simil = index._TBvZrl6dxlGrdtlqK9JIDZUXPrf(searchPar, ref cph);
                // A frame is accepted when its similarity count reaches the threshold, and
                // equality counts as a match.
                bool res = simil >= similCountToAccept;
                if (res)
                {
                    compared[i] = true;
                }
                links[i].Link.ColorDistance = cph;
                // Each non-sample frame lands in exactly one class. Truth frames add a condition
                // positive and, if accepted, a true positive. Other frames add a condition
                // negative and, if accepted, a false positive.
                if (truth[i])
                {
                    result.AddConditionPositives(1);
                    if (res)
                    {
                        result.AddTruePositives(1);
                    }
                }
                else
                {
                    result.AddConditionNegatives(1);
                    if (res)
                    {
                        result.AddFalsePositives(1);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns n false values, or an empty list when n is zero.
        /// </summary>
        private static List<bool> GetFalseData(int n)
        {
            List<bool> res = new List<bool>();
            for (int i = 0; i < n; i++)
            {
                res.Add(false);
            }
            return res;
        }

        private static IndexatorTestResult CalculateAverageResult(
            List<IndexatorTestResult> results)
        {
            IndexatorTestResult result = new IndexatorTestResult();
            foreach (IndexatorTestResult res in results)
            {
                result.AddTruePositives(res.TruePositives);
                result.AddFalsePositives(res.FalsePositives);
                result.AddConditionPositives(res.ConditionPositives);
                result.AddConditionNegatives(res.ConditionNegatives);
            }
            return result;
        }

        /// <summary>
        /// Example with timestamps at 0, 200, 200 and 450 ms: the interval is 450 ms and the gaps
        /// are 200, 0 and 250 ms. The zero gap is skipped, so the minimum is 200 ms and the maximum
        /// is 250 ms.
        /// </summary>
        private static IndexatorTestAdditionalInfo CalculateAdditionalInfo(List<FramePartWithReqId> links)
        {
            int cnt = links.Count;
            System.TimeSpan minSpan = new System.TimeSpan();
            System.TimeSpan maxSpan = new System.TimeSpan();
            System.TimeSpan intervalSpan = new System.TimeSpan();
            System.DateTime first = new System.DateTime();
            // With no links every span stays zero and the count is zero, so both derived values of
            // the result become NaN.
            if (cnt > 0)
            {
                // Links are cast to FrameLink to read timestmp. The interval is the last timestamp
                // minus the first.
                intervalSpan = ((FrameLink)links[cnt - 1].Link).timestmp - ((FrameLink)links[0].Link).timestmp;
                first = ((FrameLink)links[0].Link).timestmp;
            }
            for (int i = 0; i < cnt; i++)
            {
                System.DateTime time = ((FrameLink)links[i].Link).timestmp;
                System.TimeSpan span = time - first;
                if (span.TotalMilliseconds > 0.0)
                {
                    if (span > maxSpan)
                    {
                        maxSpan = span;
                    }
                    // A zero minimum means none has been recorded yet, because only positive gaps
                    // reach this point.
                    if (minSpan.TotalMilliseconds == 0.0)
                    {
                        minSpan = span;
                    }
                    else
                    {
                        if (span < minSpan)
                        {
                            minSpan = span;
                        }
                    }
                }
                // Moves the reference point to the current frame, so each span is the gap to the
                // previous link rather than to the first.
                first = time;
            }
            return new IndexatorTestAdditionalInfo(cnt, intervalSpan, minSpan, maxSpan);
        }
    }
}
