/*
 * Code-behind for one thumbnail that shows its segment's plan and draws the segment's path on it.
 * DataContextChanged caches the view model and loads the plan. Loaded then draws the path from
 * that cached view model, so nothing is drawn if the DataContext is not a VideoTrajectoryThumbVm.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.CrossCameraTracking
{
    public partial class VideoTrajectoryThumb : UserControl
    {
        private VideoTrajectoryThumbVm _dataContext;

        public VideoTrajectoryThumb()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Loaded += OnLoaded;
        }
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            DrawTrajectory();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dpChangedEventArgs)
        {
            _dataContext = DataContext as VideoTrajectoryThumbVm;

            if (_dataContext == null)
                return;

            PlanViewer.CommonConfig = _dataContext.CommonConfig;
            // Finds the plan whose Id matches the segment's plan id; channel names resolve to null
            // for unknown channels.
            PlanViewer.ShowPlan(_dataContext.CommonConfig.Plans.Find(p => p.Id == _dataContext.TrajectoryPlanSegment.GetPlanId()),
                id => _dataContext.CommonConfig.ChannelsConfig.GetChannel(id)?.Name);
        }

        private void DrawTrajectory()
        {
            if (_dataContext == null)
                return;

            var trajectory = _dataContext.TrajectoryPlanSegment;

            // Joins consecutive point pairs, so 4 points give 3 lines, and fewer than 2 points
            // draw nothing.
            for (int i = 0; i < trajectory.GetPoints().Count - 1; i++)
            {
                PlanViewer.SetTrajectory(trajectory.GetPoints()[i], trajectory.GetPoints()[i + 1], 1);
            }
        }
    }
}
