using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Config;
using Microsoft.Win32;

namespace Gardalor.GUI.PlansViewer
{
    public partial class PlanViewer
    {
        private const double DefaultPlanWidth = 800;
        private const double DefaultPlanHeight = 600;

        private readonly List<TitledCameraOnPlanUserControl> _cameras = new List<TitledCameraOnPlanUserControl>();
        private readonly List<PlanTrajectorySegment> _trajectory = new List<PlanTrajectorySegment>();
        private RectangleCamerasSelector _rectangleCamerasSelector;

        public PlanViewer()
        {
            InitializeComponent();
            Loaded += (s, e) => _rectangleCamerasSelector = _rectangleCamerasSelector ?? new RectangleCamerasSelector(this);
            Unloaded += (s, e) =>
            {
                _rectangleCamerasSelector?.Dispose();
                _rectangleCamerasSelector = null;
            };
        }

        public event EventHandler<Guid> CameraDoubleClicked;

        public SecPlan Plan { get; private set; }

        /// <summary>
        /// Конфигурация с планами; задав её, показывают план через ShowPlan.
        /// </summary>
        public CommonConfig CommonConfig { get; set; }

        public bool CanMouseSelectCamera { get; set; } = true;

        public ObservableCollection<TitledCameraOnPlanUserControl> SelectedCameras { get; set; } =
            new ObservableCollection<TitledCameraOnPlanUserControl>();

        public void ShowPlan(SecPlan plan, Func<Guid, string> cameraName)
        {
            Plan = plan;
            ClearSelection();
            ClearTrajectory();
            foreach (var camera in _cameras)
            {
                PlanElementsCanvas.Children.Remove(camera);
            }
            _cameras.Clear();

            BitmapImage image = plan?.Image != null ? PlansGUIProcessor.ArrayToImage(plan.Image) : null;
            PlanImage.Source = image;
            PlanElementsCanvas.Width = image?.PixelWidth ?? DefaultPlanWidth;
            PlanElementsCanvas.Height = image?.PixelHeight ?? DefaultPlanHeight;
            if (plan == null)
                return;

            foreach (var planCamera in plan.Cameras)
            {
                var camera = new TitledCameraOnPlanUserControl(false, planCamera, cameraName(planCamera.channel_id))
                {
                    Width = 64,
                    Height = 48
                };
                Canvas.SetLeft(camera, planCamera.x * PlanElementsCanvas.Width - camera.Width / 2);
                Canvas.SetTop(camera, planCamera.y * PlanElementsCanvas.Height - camera.Height / 2);
                camera.MouseLeftButtonDown += OnCameraMouseLeftButtonDown;
                camera.MouseLeftButtonUp += OnCameraMouseLeftButtonUp;
                _cameras.Add(camera);
                PlanElementsCanvas.Children.Add(camera);
            }
        }

        public IEnumerable<TitledCameraOnPlanUserControl> GetAllCamerasFromPlan()
        {
            return _cameras.ToList();
        }

        public void SelectCamera(TitledCameraOnPlanUserControl camera)
        {
            if (SelectedCameras.Contains(camera))
                return;
            camera.Underline();
            SelectedCameras.Add(camera);
        }

        public void ClearSelection()
        {
            foreach (var camera in SelectedCameras)
            {
                camera.ClearUnderline();
            }
            SelectedCameras.Clear();
        }

        public void ChangeAlarmState(Guid channelId, bool isAlarm)
        {
            foreach (var camera in _cameras.Where(c => c.ChannelId == channelId))
            {
                camera.ChangeAlarmState(isAlarm);
            }
        }

        public void ShowTrajectory(IList<Point> relativePoints)
        {
            ClearTrajectory();
            for (int i = 1; i < relativePoints.Count; i++)
            {
                var segment = new PlanTrajectorySegment(relativePoints[i - 1], relativePoints[i]);
                segment.RescaleLine(PlanElementsCanvas.Width, PlanElementsCanvas.Height);
                _trajectory.Add(segment);
                PlanElementsCanvas.Children.Add(segment.Line);
            }
        }

        /// <summary>
        /// Добавляет к траектории отрезок между точками (в долях плана).
        /// </summary>
        public void SetTrajectory(Point from, Point to, int thickness)
        {
            var segment = new PlanTrajectorySegment(from, to, thickness);
            segment.RescaleLine(PlanElementsCanvas.Width, PlanElementsCanvas.Height);
            _trajectory.Add(segment);
            PlanElementsCanvas.Children.Add(segment.Line);
        }

        public void ClearTrajectory()
        {
            foreach (var segment in _trajectory)
            {
                PlanElementsCanvas.Children.Remove(segment.Line);
            }
            _trajectory.Clear();
        }

        private void OnCameraMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var camera = (TitledCameraOnPlanUserControl)sender;
            if (e.ClickCount == 2)
            {
                CameraDoubleClicked?.Invoke(this, camera.ChannelId);
                e.Handled = true;
                return;
            }

            if (!CanMouseSelectCamera)
                return;
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                ClearSelection();
            }
            SelectCamera(camera);
            e.Handled = true;
        }

        private void OnCameraMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void OnSaveJpegPlan(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "JPEG|*.jpg", FileName = Plan?.Name ?? "Plan" };
            if (dialog.ShowDialog() != true)
                return;

            var bitmap = new RenderTargetBitmap((int)PlanGrid.ActualWidth, (int)PlanGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(PlanGrid);
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = File.Create(dialog.FileName))
            {
                encoder.Save(stream);
            }
        }
    }
}
