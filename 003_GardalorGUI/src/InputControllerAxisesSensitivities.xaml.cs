/*
 * Shows, for each axis a controller reports, a live deflection bar adjusted by the axis's
 * sensitivity and a slider that sets that sensitivity. Initialize must run first: it subscribes to
 * the device's axis events, hides every row, shows only the rows for axes in the caller's map,
 * positions their sliders and then stores the map. The slider handler and the axis handler share
 * that map, and slider moves are written straight into it. Slider position and sensitivity are
 * tied by the midpoint 51, so a sensitivity of 1.0 sits at 51.
 */
using Gardalor.GUI.InputControllers;
using Gardalor.InputControllers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardalor.GUI
{
	/// <summary>
	/// Логика взаимодействия для InputControllerAxisesSensitivities.xaml
	/// </summary>
	public partial class InputControllerAxisesSensitivities : Window, IDisposable
	{
		IInputController _device;
		Dictionary<InputControllerAxis, double> _sensitivitiesMap;

		public InputControllerAxisesSensitivities()
		{
			InitializeComponent();
		}

		bool _isDisposed;

		~InputControllerAxisesSensitivities()
		{
			Dispose();
		}

		public void Dispose()
		{
			// Makes a repeated call harmless.
			if (_isDisposed)
				return;

			if (_device != null)
				_device.AxisStateChanged -= OnAxisStateChanged;

			// With the map dropped, sAxis_ValueChanged returns early, so slider changes after
			// disposal no longer reach the caller's dictionary.
			_sensitivitiesMap = null;

			_isDisposed = true;

			GC.SuppressFinalize(this);
		}

		private void OnAxisStateChanged(object sender, AxisStateChangedEventArg args)
		{
			// This is half the bar's span plus one, 50.5 for 0..100, and unlike the slider
			// midpoint it is not rounded; a recalculated value of -1 gives 0 and 0 gives 50.5, so
			// the bar is centred at rest.
			double midValue = (pbAxisX.Maximum - pbAxisX.Minimum + 1) / 2.0;

			foreach (var it in args.AxisValueMap)
			{
				// Axes that the device reports but the map lacks are skipped, so their hidden bars
				// are never updated.
				if (_sensitivitiesMap.ContainsKey(it.Key))
				{
					double value = it.Value;
					double valueSensitivity = _sensitivitiesMap[it.Key];

					value = InputControllerSensivityHelper.Recalc(value, valueSensitivity);

					double progressbarValue = midValue * (value + 1);

					switch (it.Key)
					{
						case InputControllerAxis.X:
							pbAxisX.Value = progressbarValue;
							break;

						case InputControllerAxis.Y:
							pbAxisY.Value = progressbarValue;
							break;

						case InputControllerAxis.Z:
							pbAxisZ.Value = progressbarValue;
							break;

						case InputControllerAxis.RotationX:
							pbAxisRX.Value = progressbarValue;
							break;

						case InputControllerAxis.RotationY:
							pbAxisRY.Value = progressbarValue;
							break;

						case InputControllerAxis.RotationZ:
							pbAxisRZ.Value = progressbarValue;
							break;
					}
				}
			}
		}

		public void Initialize(IInputController device, Dictionary<InputControllerAxis, double> sensitivitiesMap)
		{
			_device = device;
			device.AxisStateChanged += OnAxisStateChanged;

			// Matches the row height of 80 in the markup, so a shown row gets back its designed
			// size.
			const double minWidthValue = 80;

			// Hide all progressbars and sliders
			GridLength gridLength = new GridLength(0);

			rdAxisX.Height = gridLength;
			rdAxisY.Height = gridLength;
			rdAxisZ.Height = gridLength;

			rdAxisRX.Height = gridLength;
			rdAxisRY.Height = gridLength;
			rdAxisRZ.Height = gridLength;

			// ceil(101 / 2) = 51, so a stored sensitivity of 0.5 puts the slider at 25.5.
			double midValue = Math.Ceiling((sAxisX.Maximum - sAxisX.Minimum + 1) / 2.0);

			foreach (var it in sensitivitiesMap)
			{
				double value = it.Value * midValue;

				switch (it.Key)
				{
					case InputControllerAxis.X:
						rdAxisX.Height = new GridLength(minWidthValue);
						sAxisX.Value = value;
						break;

					case InputControllerAxis.Y:
						rdAxisY.Height = new GridLength(minWidthValue);
						sAxisY.Value = value;
						break;

					case InputControllerAxis.Z:
						rdAxisZ.Height = new GridLength(minWidthValue);
						sAxisZ.Value = value;
						break;

					case InputControllerAxis.RotationX:
						rdAxisRX.Height = new GridLength(minWidthValue);
						sAxisRX.Value = value;
						break;

					case InputControllerAxis.RotationY:
						rdAxisRY.Height = new GridLength(minWidthValue);
						sAxisRY.Value = value;
						break;

					case InputControllerAxis.RotationZ:
						rdAxisRZ.Height = new GridLength(minWidthValue);
						sAxisRZ.Value = value;
						break;
				}
			}

			// The map is assigned only after the sliders are positioned: each Value assignment
			// above fires sAxis_ValueChanged, which returns while the map is null, so setup does
			// not write the caller's values back through the division by 51.
			_sensitivitiesMap = sensitivitiesMap;
		}

		private void sAxis_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (_sensitivitiesMap == null)
				return;

			double midValue = Math.Ceiling((sAxisX.Maximum - sAxisX.Minimum + 1) / 2.0);
			// This reverses Initialize's mapping: slider 100 gives 100 / 51 ≈ 1.96, and slider 0
			// gives 0.
			double value = e.NewValue / midValue;

			// Only keys that already exist are updated, so the map never gains an axis the caller
			// did not supply.
			if (sender == sAxisX && _sensitivitiesMap.ContainsKey(InputControllerAxis.X))
				_sensitivitiesMap[InputControllerAxis.X] = value;
			else if (sender == sAxisY && _sensitivitiesMap.ContainsKey(InputControllerAxis.Y))
				_sensitivitiesMap[InputControllerAxis.Y] = value;
			else if (sender == sAxisZ && _sensitivitiesMap.ContainsKey(InputControllerAxis.Z))
				_sensitivitiesMap[InputControllerAxis.Z] = value;
			else if (sender == sAxisRX && _sensitivitiesMap.ContainsKey(InputControllerAxis.RotationX))
				_sensitivitiesMap[InputControllerAxis.RotationX] = value;
			else if (sender == sAxisRY && _sensitivitiesMap.ContainsKey(InputControllerAxis.RotationY))
				_sensitivitiesMap[InputControllerAxis.RotationY] = value;
			else if (sender == sAxisRZ && _sensitivitiesMap.ContainsKey(InputControllerAxis.RotationZ))
				_sensitivitiesMap[InputControllerAxis.RotationZ] = value;
		}

		private void bSetByDefault_Click(object sender, RoutedEventArgs e)
		{
			// Each assignment raises sAxis_ValueChanged, which writes 51 / 51 = 1.0 for the axes
			// in the map; hidden sliders are moved too, but no key matches them.
			double midValue = Math.Ceiling((sAxisX.Maximum - sAxisX.Minimum + 1) / 2.0);

			sAxisX.Value = midValue;
			sAxisY.Value = midValue;
			sAxisZ.Value = midValue;

			sAxisRX.Value = midValue;
			sAxisRY.Value = midValue;
			sAxisRZ.Value = midValue;
		}

		private void bSelect_Click(object sender, RoutedEventArgs e)
		{
			// No commit step is needed, because the sliders already wrote into the caller's map as
			// they moved.
			Close();
		}
	}
}
