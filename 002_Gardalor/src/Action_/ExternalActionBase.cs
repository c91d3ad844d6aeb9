/*
 * Declares marker and name attributes for action plugins, an extension that merges overlapping
 * time intervals, and the abstract base class for external actions. ExternalAction keeps the host
 * passed to Initialize. By default its RunAsync forwards to the obsolete synchronous Run, so every
 * subclass must still implement Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Action_
{
    /// <summary>
    /// Limited to assemblies, while the other attributes here declare no AttributeUsage and so may
    /// be placed on any target.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ActionAssemblyPluginHasSettingsControlAttribute : Attribute { }

    public class ActionGUIName : Attribute
    {
        private string svalue;

        public string Value
        {
            get { return svalue; }
            set { svalue = value; }
        }

        public ActionGUIName(string value)
        {
            svalue = value;
        }
    }

    /// <summary>
    /// Holds the same string as its base; only the attribute type itself sets it apart.
    /// </summary>
    public class ActionGUILocalizedName : ActionGUIName
    {
        public ActionGUILocalizedName(string value) : base(value)
        {
        }
    }

    public class ActionNeedsEventArgument : Attribute
    {
        public ActionNeedsEventArgument()
        {
        }
    }

    public class ActionTargetHost : Attribute
    {
        public ActionTarget Target;

        public ActionTargetHost(ActionTarget target)
        {
            Target = target;
        }
    }
    
    public class ActionNotUsedInScenarios : Attribute
    {
        public ActionNotUsedInScenarios()
        {
        }
    }

    /// <summary>
    /// Схлопываем всевозможные пересекающиеся интервалы активаций
    /// </summary>
    public static class EnumerableTimeIntervalExtension
    {
        /// <summary>
        /// Each pass takes the first remaining interval, unites it with every remaining interval it
        /// intersects, and removes them all. A union can newly meet an interval emitted earlier in
        /// the same pass, so the method recurses until a pass leaves the count unchanged. If A
        /// meets B but not C, and A∪B meets C, pass one yields two intervals and pass two yields
        /// one. Empty input returns an empty list.
        /// </summary>
        public static List<TimeInterval> SquashIntersectedIntervals(this IEnumerable<TimeInterval> timeIntervals)
        {
            List<TimeInterval> targetIntervals = new List<TimeInterval>();
            List<TimeInterval> intervalsForIteration = timeIntervals.ToList();

            int startListCount = intervalsForIteration.Count;

            while (intervalsForIteration.Any())
            {
                TimeInterval interval = intervalsForIteration.First();

                intervalsForIteration.Remove(interval);

                List<TimeInterval> intersectedIntervals = intervalsForIteration.Where(interval.IsIntersected).ToList();

                if (intersectedIntervals.Any())
                {
                    TimeInterval unioned = interval.Unite(intersectedIntervals);
                    targetIntervals.Add(unioned);

                    foreach (var intersected in intersectedIntervals)
                    {
                        intervalsForIteration.Remove(intersected);
                    }
                }
                else
                {
                    targetIntervals.Add(interval);
                }
            }

            if (targetIntervals.Count == startListCount)
            {
                return targetIntervals;
            }

            return targetIntervals.SquashIntersectedIntervals();
        }
    }

#pragma warning disable CS0618 // Type or member is obsolete
    [Serializable]
    [GardalorSerializable]
    public abstract class ExternalAction : IAction
    {
        /// <summary>
        /// These members are not serialized, so after deserialization they stay null until
        /// Initialize runs or they are assigned again.
        /// </summary>
        [NonSerialized]
        protected IActionHost ActionHost;
        [NonSerialized]
        public ExecuteCommandDelegate ExecuteCommand;
        [NonSerialized]
        public GenerateEventDelegate GenerateEvent;
        public virtual void Initialize(IActionHost host) { ActionHost = host; }

        public abstract bool IsConfigurated { get; }

        public abstract string Description { get; }

        [Obsolete("From 4.1, Use RunAsync with IArchiveEvent")]
        public abstract void Run(RawEvent rawEvent);

        public virtual bool IsChannelIndependent { get { return true; } }
        /// <summary>
        /// Calls the obsolete Run synchronously with coreEvent.RawEvent and returns an already
        /// completed task. A null coreEvent throws NullReferenceException.
        /// </summary>
        public virtual Task RunAsync(IArchiveEvent coreEvent)
        {
            Run(coreEvent.RawEvent);
            return Task.CompletedTask;
        }
    }
#pragma warning restore CS0618 // Type or member is obsolete
}
