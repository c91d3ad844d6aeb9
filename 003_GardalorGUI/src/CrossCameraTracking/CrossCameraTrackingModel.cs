using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Поиск кандидатов межкамерного сопровождения по шагам архива на выбранных в фильтре каналах.
    /// </summary>
    internal class CrossCameraTrackingModel : ICrossCameraTrackingModel, ICrossCameraTrackingPatternAdder
    {
        private readonly GroupTrackingStepProcessor _stepProcessor;
        private readonly IChannelsProvider _channelsFilter;
        private readonly IChannelNameProvider _channelNameProvider;
        private int _requestId;

        public event Action<CrossCameraMotionObjectModel> RecievedNewPatternWithIndex;
        public event Action CrossCameraSearchStarted;
        public event Action CrossCameraSearchFinished;
        public event Action CrossCameraSearchNoArchive;

        public CrossCameraTrackingModel(GroupTrackingStepProcessor stepProcessor, IChannelsProvider channelsFilter, IChannelNameProvider channelNameProvider)
        {
            _stepProcessor = stepProcessor ?? throw new ArgumentNullException(nameof(stepProcessor));
            _channelsFilter = channelsFilter ?? throw new ArgumentNullException(nameof(channelsFilter));
            _channelNameProvider = channelNameProvider ?? throw new ArgumentNullException(nameof(channelNameProvider));
            FirstPattern = CreateModel(stepProcessor.StartCrossCameraMotionObjectModel);
        }

        public CrossCameraMotionObjectModel FirstPattern { get; }

        public bool CanGoForward => !_stepProcessor.IsArchiveEndReached;

        public bool CanGoBackward => !_stepProcessor.IsArchiveStartReached;

        public void AbortRequest()
        {
            _requestId++;
        }

        public void RequestNewPatterns(bool forward, List<CrossCameraMotionObjectModel> selectedPatterns)
        {
            if (!_stepProcessor.MoveStep(forward, GetChannels()))
            {
                CrossCameraSearchNoArchive?.Invoke();
                return;
            }

            RequestPatternsInCurrentInterval(selectedPatterns);
        }

        public void RequestPatternsInCurrentInterval(List<CrossCameraMotionObjectModel> selectedPatterns)
        {
            int requestId = ++_requestId;
            CrossCameraSearchStarted?.Invoke();
            var selected = selectedPatterns.Select(m => m.BaseMotionObject).ToList();
            foreach (var candidate in _stepProcessor.FindCandidates(GetChannels(), selected))
            {
                if (requestId != _requestId)
                {
                    return;
                }

                RecievedNewPatternWithIndex?.Invoke(CreateModel(candidate));
            }

            if (requestId == _requestId)
            {
                CrossCameraSearchFinished?.Invoke();
            }
        }

        public DateTime GetCurrentStepStartTime()
        {
            return _stepProcessor.CurrentStepStart;
        }

        public DateTime GetCurrentStepEndTime()
        {
            return _stepProcessor.CurrentStepEnd;
        }

        public double GetMinutesFromFirstObject()
        {
            return _stepProcessor.GetMinutesFromFirstObject();
        }

        public int GetIndexForObjectInserting(IList<CrossCameraMotionObjectModel> objects, CrossCameraMotionObjectModel objectForInsert)
        {
            int index = objects.TakeWhile(o => o.TimeUtc <= objectForInsert.TimeUtc).Count();
            return index;
        }

        public bool IsPatternsEquals(CrossCameraMotionObjectModel first, CrossCameraMotionObjectModel second)
        {
            return first.Id == second.Id;
        }

        private List<Guid> GetChannels()
        {
            var withIndexator = _stepProcessor.GetChannelsWithIndexator();
            return _channelsFilter.GetSelectedChannels().Where(withIndexator.Contains).ToList();
        }

        private CrossCameraMotionObjectModel CreateModel(Pattern pattern)
        {
            return new CrossCameraMotionObjectModel(pattern, _channelNameProvider.GetChannelNameById(pattern.ChannelId));
        }
    }
}
