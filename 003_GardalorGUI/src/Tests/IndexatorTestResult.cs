/*
 * Accumulates confusion-matrix counts for an indexer test and turns them into rates. Sensitivity
 * is true hits over actual positives, fallout is false hits over actual negatives, and visible
 * fallout is the share of false hits among all hits. Counts only grow through the Add methods, and
 * each rate is NaN while its denominator is zero. An optional AdditionalInfo with timing data is
 * appended to the text form.
 */
using System;

namespace Gardalor.GUI.Tests
{
    public class IndexatorTestResult
    {
        private int _truePositives;
        private int _falsePositives;
        private int _conditionPositives;
        private int _trueConditionPositives;
        private int _conditionNegatives;

        private IndexatorTestAdditionalInfo _additionalInfo;

        public IndexatorTestResult()
        {
            ReInit();
        }

        public int TruePositives
        {
            get { return _truePositives; }
        }

        public int FalsePositives
        {
            get { return _falsePositives; }
        }

        public int ConditionPositives
        {
            get { return _conditionPositives; }
        }

        public int ConditionNegatives
        {
            get { return _conditionNegatives; }
        }

        /// <summary>
        /// Example: 8 true positives out of 10 condition positives give 0.8.
        /// </summary>
        public double Sensitivity
        {
            get
            {
                if (_conditionPositives > 0)
                {
                    return (double)_truePositives / (double)_conditionPositives;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        public double Fallout
        {
            get
            {
                if (_conditionNegatives > 0)
                {
                    return (double)_falsePositives / (double)_conditionNegatives;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// Unlike Fallout, the denominator here is every frame the indexer accepted. For example, 9
        /// true and 3 false hits give 0.25.
        /// </summary>
        public double VisibleFallout
        {
            get
            {
                int allFinding = _truePositives + _falsePositives;
                if (allFinding > 0)
                {
                    return (double)_falsePositives / (double)allFinding;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        public void AddTruePositives(int count)
        {
            _truePositives += count;
        }

        public void AddFalsePositives(int count)
        {
            _falsePositives += count;
        }

        public void AddConditionPositives(int count)
        {
            _conditionPositives += count;
        }

        public void AddConditionNegatives(int count)
        {
            _conditionNegatives += count;
        }

        public IndexatorTestAdditionalInfo AdditionalInfo
        {
            get { return _additionalInfo; }
            set { _additionalInfo = value; }
        }

        /// <summary>
        /// Resets only the four counters and leaves AdditionalInfo as it is.
        /// </summary>
        private void ReInit()
        {
            _truePositives = 0;
            _falsePositives = 0;
            _conditionPositives = 0;
            _conditionNegatives = 0;
        }

        public override string ToString()
        {
            // Rates use the percent format, so NaN rates appear wherever a denominator was zero.
            string res = $"Sensitivity={Sensitivity:P} Fallout={Fallout:P} (Visible Fallout={VisibleFallout:P})";
            if (_additionalInfo != null)
            {
                res += Environment.NewLine + _additionalInfo.ToString();
            }
            return res;
        }
    }
}
