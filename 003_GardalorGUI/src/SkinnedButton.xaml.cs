/*
 * Draws a button as a shape whose fill and stroke show its state, and raises Pressed whenever the
 * pressed or toggled state changes. In toggle mode a mouse down flips the toggled state. In
 * momentary mode a mouse down sets pressed, and mouse up or mouse leave clears it. UpdateSkin is
 * the only place that repaints, and it compares against the last reported state so each change
 * fires Pressed exactly once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GUISDK.Themes;

namespace Gardalor.GUI
{
	/// <summary>
	/// Interaction logic for SkinnedButton.xaml
	/// </summary>
	public partial class SkinnedButton : UserControl
	{
		/// <summary>
		/// Last pressed and toggled values reported through Pressed; UpdateSkin compares against
		/// them to detect changes.
		/// </summary>
		private bool _isPressedPreviousTime;

		private bool _isPressed;

		public bool IsPressed
		{
			get { return _isPressed; }
			set
			{
				_isPressed = value;
				UpdateSkin();
			}
		}

		private bool _isToggable;

		private bool _isToggledPreviosTime;

		private bool _isToggled;

		/// <summary>
		/// In toggle mode, setting IsToggled also clears the pressed flag so that only the toggle
		/// state decides the look.
		/// </summary>
		public bool IsToggled
		{
			get { return _isToggled; }
			set
			{
				if (IsToggable)
				{
					_isPressed = false;
				}
				_isToggled = value;
				UpdateSkin();
			}
		}

		/// <summary>
		/// Turning toggle mode on resets the toggled state to false.
		/// </summary>
		public bool IsToggable
		{
			get { return _isToggable; }
			set
			{
				_isToggable = value;
				if (_isToggable)
				{
					_isToggled = false;
				}
				UpdateSkin();
			}
		}

		private void UpdateSkin()
		{
			// Toggle mode highlights on toggled, and momentary mode highlights while pressed.
			if ((_isToggable && _isToggled) || (!_isToggable && _isPressed))
			{
				ImgSkin.Fill = StyleDictionary.BlueBrushForMouseOver;
				ImgSkin.Stroke = StyleDictionary.BlueBrush;
			}
			else
			{
				ImgSkin.Fill = StyleDictionary.GrayBrushForListBoxHeader;
				ImgSkin.Stroke = StyleDictionary.DisabledGrayBrush;
			}

			// Fires for releases as well as presses, so handlers must read IsPressed or IsToggled
			// to tell which one happened.
			if (_isPressedPreviousTime != _isPressed ||
				_isToggledPreviosTime != _isToggled)
			{
				_isPressedPreviousTime = _isPressed;
				_isToggledPreviosTime = _isToggled;
				if (Pressed != null) Pressed(this, new EventArgs());
			}
		}

		public SkinnedButton()
		{
			InitializeComponent();
		}

		private void bSkinnedButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (_isToggable)
			{
				_isPressed = false;
				_isToggled = !_isToggled;
			}
			else
			{
				_isPressed = true;
			}
			UpdateSkin();
			e.Handled = true;
		}

		/// <summary>
		/// Clears pressed in both modes; in toggle mode it is already false, so nothing changes
		/// there.
		/// </summary>
		private void bSkinnedButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			_isPressed = false;
			UpdateSkin();
			e.Handled = true;
		}

		/// <summary>
		/// In toggle mode, leaving the control keeps its state.
		/// </summary>
		private void bSkinnedButton_MouseLeave(object sender, MouseEventArgs e)
		{
			if (!_isToggable)
			{
				_isPressed = false;
				UpdateSkin();
			}
		}

		public event EventHandler Pressed;

		/// <summary>
		/// Keeps the shape the same size as the control.
		/// </summary>
		private void bSkinnedButton_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ImgSkin.Width = e.NewSize.Width;
			ImgSkin.Height = e.NewSize.Height;
		}
	}
}
