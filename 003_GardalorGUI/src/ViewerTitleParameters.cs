using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class ViewerTitleParameters : IViewerTitleParameters
    {
        private readonly object _locker = new object();
        private readonly HashSet<ViewerTitleInfoType> _titleTypes = new HashSet<ViewerTitleInfoType>();

        public ViewerCaptionParameters CaptionParameters { get; set; } = new ViewerCaptionParameters();

        public ViewerTitleInfoType ViewerTitleInfoType { get; private set; }

        public void AddTitleType(ViewerTitleInfoType titleType)
        {
            lock (_locker)
            {
                ViewerTitleInfoType = titleType;
                _titleTypes.Add(titleType);
            }
        }

        /// <summary>
        /// Оставляет в заголовке только сведения этого вида.
        /// </summary>
        public void SetInfoType(ViewerTitleInfoType titleType)
        {
            lock (_locker)
            {
                _titleTypes.Clear();
                _titleTypes.Add(titleType);
            }
        }

        public bool HasTitleType(ViewerTitleInfoType titleType)
        {
            lock (_locker)
            {
                return _titleTypes.Contains(titleType);
            }
        }
    }
}
