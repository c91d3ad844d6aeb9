/*
 * Draws one camera on a plan as a rotated icon with a name label, and swaps the icon to show
 * highlight and alarm states. The constructor picks the PTZ or fixed icon and copies the channel
 * id and title from its arguments. It then rotates the icon about its centre by the camera angle,
 * rounded to a whole number. Underline and ClearUnderline switch between the highlighted and
 * normal icons. The alarm icon overrides both until the alarm is cleared.
 */
namespace Gardalor.GUI.PlansViewer
{
	using Gardalor.Config;
	using System;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;

	public partial class TitledCameraOnPlanUserControl : System.Windows.Controls.UserControl
	{
		private bool _isUnderline;
		private bool _isAlarmed;

		public Guid ChannelId { get; private set; }
		public string CameraTitle { get; private set; }
		public bool Ptz { get; private set; }
		public PlansCamera Camera { get; private set; }

		public TitledCameraOnPlanUserControl(bool isPtz, PlansCamera camera, string name = null)
		{
			InitializeComponent();
			Style = (System.Windows.Style)Resources["DesignerItemStyle"];
			Initialize(isPtz, camera, name);
		}

		/// <summary>
		/// camera must not be null, because its channel id and angle are read here.
		/// </summary>
		private void Initialize(bool isPtz, PlansCamera camera, string name)
		{
			Camera = camera;
			CameraTitle = name;
			Ptz = isPtz;
			HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

			var image = new BitmapImage();
			Uri sourceUrl;
			if(isPtz)
				sourceUrl =
					new Uri("pack://application:,,,/GUI;component/Plans/Images/camera_rot_plan_2.png",
						UriKind.Absolute);
			else
				sourceUrl =
					new Uri("pack://application:,,,/GUI;component/Plans/Images/camera_plan_2.png",
						UriKind.Absolute);

			image.BeginInit();
			image.UriSource = sourceUrl;
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.EndInit();

			ImageContainer.Source = image;

			ChannelId = camera.channel_id;
			CameraNameLabel.Text = CameraTitle;

			// For example, an angle of 44.6 becomes 45 degrees, and the origin (0.5, 0.5) turns
			// the icon about its centre rather than its top-left corner.
			var angle = Math.Round(camera.angle);
			var rotate = new RotateTransform {Angle = angle};

			ImageContainer.RenderTransform = rotate;
			ImageContainer.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
		}

		internal void Underline()
		{
			// The flag is recorded even during an alarm, so HideAlarm can restore the highlighted
			// icon later.
			_isUnderline = true;
			if(_isAlarmed)
				return;

			if(Ptz)
				ImageContainer.Source =
					new BitmapImage(
						new Uri("pack://application:,,,/GUI;component/Plans/Images/camera_rot_plan_3.png",
							UriKind.Absolute));
			else
				ImageContainer.Source =
					new BitmapImage(
						new Uri("pack://application:,,,/GUI;component/Plans/Images/camera_plan_3.png",
							UriKind.Absolute));
		}

		internal void ClearUnderline()
		{
			_isUnderline = false;
			if(_isAlarmed)
				return;

			if(Ptz)
				ImageContainer.Source =
					new BitmapImage(
						new Uri("pack://application:,,,/GUI;component/Plans/Images/camera_rot_plan_2.png",
							UriKind.Absolute));
			else
				ImageContainer.Source =
					new BitmapImage(
						new Uri("pack://application:,,,/GUI;component/Plans/Images/camera_plan_2.png", UriKind.Absolute));
		}

		internal void ChangeAlarmState(bool isAlarm)
		{
			if(isAlarm)
				ShowAlarm();
			else
				HideAlarm();
		}

		/// <summary>
		/// Builds the path from pieces: camera_plan_alarm.png, or camera_rot_plan_alarm.png for PTZ
		/// cameras.
		/// </summary>
		private void ShowAlarm()
		{
			_isAlarmed = true;

			var sourceUrl = "pack://application:,,,/GUI;component/Plans/Images/camera_";
			if(Ptz)
				sourceUrl += "rot_";
			sourceUrl += "plan_alarm.png";
			var uri = new Uri(sourceUrl, UriKind.Absolute);
			ImageContainer.Source = new BitmapImage(uri);
		}

		/// <summary>
		/// Clears the flag first, because Underline and ClearUnderline skip the icon change while
		/// the alarm is on.
		/// </summary>
		private void HideAlarm()
		{
			_isAlarmed = false;

			if(_isUnderline)
				Underline();
			else
				ClearUnderline();
		}
	}
}
