/*
 * Turns presses on a game controller into a hotkey binding while the box's inner text box has
 * keyboard focus, and shows that binding as text. Setting Device hooks the controller's button and
 * axis events. Each focused event changes the HotInputCombination held in HotkeysInputCombination
 * in place, then CheckAndFill rewrites the displayed text and HotkeysCombinationChanged tells
 * listeners. A first pressed button becomes the primary one, and a second press while it is held
 * becomes the secondary one. A stick deflection past 0.7 records that axis and its direction,
 * optionally joined to a primary button. Backspace or Delete empty the binding, and every other
 * key is swallowed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using Gardalor.InputControllers;
using System.Windows.Threading;
using GUISDK;
using Localization;

namespace Gardalor.GUI
{
    public partial class InputControllerHotkeysBox
    {
        #region DependencyProperties

        /// <summary>
        /// Holds the binding being edited. The handlers change its members rather than assigning a
        /// new object, so the property's own change notification fires only when a caller hands in
        /// a different instance. The default instance is created once at registration; each box
        /// sets its own instance in its constructor, so boxes left without a value do not share one.
        /// </summary>
        public static DependencyProperty HotkeysInputCombinationProperty = DependencyProperty.Register(
            "HotkeysInputCombination",
            typeof(HotInputCombination),
            typeof(InputControllerHotkeysBox),
            new PropertyMetadata(new HotInputCombination()));

        /// <summary>
        /// Controller whose events feed the box; assigning it moves the event subscriptions through
        /// OnDeviceChanged.
        /// </summary>
        public static DependencyProperty DeviceProperty = DependencyProperty.Register(
            "Device",
            typeof(IInputController),
            typeof(InputControllerHotkeysBox),
            new PropertyMetadata(null));

        #endregion DependencyProperties


        #region EventHandlers
        /// <summary>
        /// Raised after each edit made through the controller or the clearing keys; assigning a new
        /// HotkeysInputCombination from code refreshes the text but does not raise it.
        /// </summary>
        public event EventHandler HotkeysCombinationChanged;

        #endregion EventHandlers


        #region Properties

        public HotInputCombination HotkeysInputCombination
        {
            get { return (HotInputCombination)GetValue(HotkeysInputCombinationProperty); }
            set { SetValue(HotkeysInputCombinationProperty, value); }
        }

        public IInputController Device
        {
            get { return (IInputController)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Last device subscribed to, kept so its handlers can be removed when Device changes,
        /// because by then the property already returns the new value.
        /// </summary>
        private IInputController _device;
        /// <summary>
        /// True from the press that set the primary button until that same button is released;
        /// while true, further presses fill the secondary button and axis moves keep the primary
        /// button.
        /// </summary>
        private bool _primaryButtonIsDown;
        /// <summary>
        /// Latest axis values reported by the device, kept so a later button press can tell whether
        /// a stick is still deflected.
        /// </summary>
        private Dictionary<InputControllerAxis, double> _axisesMap;

        #endregion Fields


        #region Constructors

        public InputControllerHotkeysBox()
        {
            InitializeComponent();
            // Placeholder the watermark box shows while its input text is empty.
            InputControllerWaterMarkTextBox.DefaultText = Strings.GUI.JoystickHotkeysBox.AssignHotkeys;
            SetCurrentValue(HotkeysInputCombinationProperty, new HotInputCombination());

            // Neither registration carries a change callback in its metadata, so these descriptor
            // listeners are how the box learns of a new Device or a new combination object.
            DependencyPropertyDescriptor deviceProp = DependencyPropertyDescriptor.FromProperty(DeviceProperty, typeof(InputControllerHotkeysBox));
            deviceProp.AddValueChanged(this, OnDeviceChanged);

            DependencyPropertyDescriptor hkProp = DependencyPropertyDescriptor.FromProperty(HotkeysInputCombinationProperty, typeof(InputControllerHotkeysBox));
            hkProp.AddValueChanged(this, OnHotkeysCombinationChanged);
        }

        #endregion Constructors

        #region EventHandling

        /// <summary>
        /// Unhooks the previous device before hooking the new one, so the box reacts to one
        /// controller at a time and never handles the same event twice.
        /// </summary>
        private void OnDeviceChanged(object sender, EventArgs e)
        {
            if (_device != null)
            {
                _device.AxisStateChanged -= OnAxisStateChanged;
                _device.ButtonDown -= OnButtonDown;
                _device.ButtonUp -= OnButtonUp;
            }

            _device = (IInputController)GetValue(DeviceProperty);

            if (_device != null)
            {
                _device.AxisStateChanged += OnAxisStateChanged;
                _device.ButtonDown += OnButtonDown;
                _device.ButtonUp += OnButtonUp;
            }
        }

        /// <summary>
        /// Runs when a different combination object is assigned, redrawing the text for it.
        /// </summary>
        private void OnHotkeysCombinationChanged(object sender, EventArgs e)
        {
            CheckAndFill(Strings.GUI.JoystickHotkeysBox.AssignHotkeys);
        }

        /// <summary>
        /// Raises the public event; the handler is copied to a local first, so an unsubscribe
        /// between the check and the call cannot leave it null.
        /// </summary>
        private void OnHotkeysCombinationChanged()
        {
            var handler = HotkeysCombinationChanged;
            if (handler != null) handler(this, new EventArgs());
        }

        /// <summary>
        /// Every key is marked handled at the end, so typing never reaches the text box; only
        /// Backspace and Delete do anything.
        /// </summary>
        private void InputControllerHotkeysBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                // Clears the object's members instead of assigning null, so the same instance
                // stays bound and later controller input can fill it again.
                HotInputCombination hotkeyCombination = HotkeysInputCombination;
                if (hotkeyCombination != null)
                {
                    hotkeyCombination.Axis = null;
                    hotkeyCombination.AxisValueSign = null;
                    hotkeyCombination.PrimaryButton = null;
                    hotkeyCombination.SecondaryButton = null;
                }
                _primaryButtonIsDown = false;
                // An empty default makes CheckAndFill empty the box so the watermark returns; the
                // change event is raised by hand because changing members does not trigger the
                // property listener.
                CheckAndFill(string.Empty);
                OnHotkeysCombinationChanged();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only a release of the recorded primary button ends the held state; releasing the
        /// secondary or any other button leaves it as it is.
        /// </summary>
        private void OnButtonUp(object sender, InputControllerButtonEventArg args)
        {
            // Controller events arrive whatever the focus; a missing inner text box counts as
            // unfocused, so input is captured only while this box is being edited.
            TextBox inputTextBox = InputControllerWaterMarkTextBox.GetTextBox();
            if (inputTextBox == null || !inputTextBox.IsFocused)
            {
                HotInputCombination current = HotkeysInputCombination;
                if (current != null && current.PrimaryButton != null && args.Code == current.PrimaryButton)
                {
                    _primaryButtonIsDown = false;
                }
                return;
            }

            HotInputCombination hotkeysInputCombination = HotkeysInputCombination;
            if (hotkeysInputCombination == null)
            {
                return;
            }

            if (hotkeysInputCombination.PrimaryButton != null)
            {
                if (args.Code == hotkeysInputCombination.PrimaryButton)
                {
                    _primaryButtonIsDown = false;
                }
            }
        }

        /// <summary>
        /// Drops the axis part of the binding unless some axis is still away from rest, which lets
        /// a button pressed while the stick is held form a button plus axis binding.
        /// </summary>
        private void ClearAxisIfNeeded(HotInputCombination hotkeysInputCombination)
        {
            if (_axisesMap == null || _axisesMap.Count == 0)
            {
                hotkeysInputCombination.Axis = null;
                hotkeysInputCombination.AxisValueSign = null;
                return;
            }

            // An axis counts as at rest within 0.01 of zero: a map {XAxis: 0.85} keeps the axis,
            // while {XAxis: 0.005, YAxis: -0.003} clears it.
            bool allAxisesAreNilled = true;
            foreach (var axisValue in _axisesMap.Values)
            {
                if (Math.Abs(axisValue) > 0.01)
                {
                    allAxisesAreNilled = false;
                    break;
                }
            }

            if (allAxisesAreNilled)
            {
                hotkeysInputCombination.Axis = null;
                hotkeysInputCombination.AxisValueSign = null;
            }
        }

        private void OnButtonDown(object sender, InputControllerButtonEventArg args)
        {
            TextBox inputTextBox = InputControllerWaterMarkTextBox.GetTextBox();
            if (inputTextBox == null || !inputTextBox.IsFocused)
            {
                return;
            }

            HotInputCombination hotkeysInputCombination = HotkeysInputCombination;
            if (hotkeysInputCombination == null)
            {
                return;
            }

            // With no button held, the press starts a new binding: it becomes the primary button
            // and any earlier secondary is dropped.
            if (!_primaryButtonIsDown)
            {
                hotkeysInputCombination.PrimaryButton = args.Code;
                hotkeysInputCombination.SecondaryButton = null;
                // For example, pressing button 3 while X is still at 0.9 keeps a recorded X+ and
                // the text reads as button 3 plus X+.
                ClearAxisIfNeeded(hotkeysInputCombination);

                _primaryButtonIsDown = true;
                OnHotkeysCombinationChanged();
            }
            else
            {
                // A press while the primary is held becomes the secondary button; a third press
                // replaces it, so at most two buttons are kept.
                hotkeysInputCombination.SecondaryButton = args.Code;
                ClearAxisIfNeeded(hotkeysInputCombination);
                OnHotkeysCombinationChanged();
            }

            // An empty default here means a binding left without parts empties the box.
            CheckAndFill(string.Empty);
        }

        /// <summary>
        /// Records a strong stick deflection as the axis part of the binding, keeping or dropping
        /// the buttons depending on whether the primary is held and whether the direction flipped.
        /// </summary>
        private void OnAxisStateChanged(object sender, AxisStateChangedEventArg args)
        {
            TextBox inputTextBox = InputControllerWaterMarkTextBox.GetTextBox();
            if (inputTextBox == null || !inputTextBox.IsFocused)
            {
                return;
            }

            // Stored before the combination check, so ClearAxisIfNeeded sees the latest values
            // even when no binding object is present.
            _axisesMap = args.AxisValueMap;

            HotInputCombination hotkeysInputCombination = HotkeysInputCombination;
            if (hotkeysInputCombination == null)
            {
                return;
            }

            // Any focused axis event, even one below the threshold, drops the secondary button, so
            // an axis binding keeps at most the primary button, which is all CheckAndFill shows
            // next to an axis.
            hotkeysInputCombination.SecondaryButton = null;

            // Only the first axis found in the order X, Y, Z, RX, RY, RZ is examined. If X is
            // present with a value between -0.7 and 0.7, no other axis is checked and only the
            // secondary button changes. All six branches share the same shape.
            if (_axisesMap.ContainsKey(InputControllerAxis.XAxis))
            {
                if (_axisesMap[InputControllerAxis.XAxis] > 0.7)
                {
                    // Pushing the opposite way with no button held drops the old buttons: with X-
                    // bound together with button 2, moving X to 0.8 leaves plain X+. In the same
                    // direction, or with the primary held, the button stays and joins the axis.
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.MinusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.XAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.PlusAxisSign;
                    // Each axis report past the threshold raises the event, so a stick held over
                    // several reports raises it each time.
                    OnHotkeysCombinationChanged();
                }
                else if (_axisesMap[InputControllerAxis.XAxis] < -0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.PlusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.XAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.MinusAxisSign;
                    OnHotkeysCombinationChanged();
                }
            }
            else if (_axisesMap.ContainsKey(InputControllerAxis.YAxis))
            {
                if (_axisesMap[InputControllerAxis.YAxis] > 0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.MinusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.YAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.PlusAxisSign;
                    OnHotkeysCombinationChanged();
                }
                else if (_axisesMap[InputControllerAxis.YAxis] < -0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.PlusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.YAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.MinusAxisSign;
                    OnHotkeysCombinationChanged();
                }
            }
            else if (_axisesMap.ContainsKey(InputControllerAxis.ZAxis))
            {
                if (_axisesMap[InputControllerAxis.ZAxis] > 0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.MinusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.ZAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.PlusAxisSign;
                    OnHotkeysCombinationChanged();
                }
                else if (_axisesMap[InputControllerAxis.ZAxis] < -0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.PlusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.ZAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.MinusAxisSign;
                    OnHotkeysCombinationChanged();
                }
            }
            else if (_axisesMap.ContainsKey(InputControllerAxis.RXAxis))
            {
                if (_axisesMap[InputControllerAxis.RXAxis] > 0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.MinusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.RXAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.PlusAxisSign;
                    OnHotkeysCombinationChanged();
                }
                else if (_axisesMap[InputControllerAxis.RXAxis] < -0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.PlusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.RXAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.MinusAxisSign;
                    OnHotkeysCombinationChanged();
                }
            }
            else if (_axisesMap.ContainsKey(InputControllerAxis.RYAxis))
            {
                if (_axisesMap[InputControllerAxis.RYAxis] > 0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.MinusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.RYAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.PlusAxisSign;
                    OnHotkeysCombinationChanged();
                }
                else if (_axisesMap[InputControllerAxis.RYAxis] < -0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.PlusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.RYAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.MinusAxisSign;
                    OnHotkeysCombinationChanged();
                }
            }
            else if (_axisesMap.ContainsKey(InputControllerAxis.RZAxis))
            {
                if (_axisesMap[InputControllerAxis.RZAxis] > 0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.MinusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.RZAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.PlusAxisSign;
                    OnHotkeysCombinationChanged();
                }
                else if (_axisesMap[InputControllerAxis.RZAxis] < -0.7)
                {
                    if (!_primaryButtonIsDown && hotkeysInputCombination.AxisValueSign == AxisValueSign.PlusAxisSign)
                    {
                        hotkeysInputCombination.PrimaryButton = null;
                        hotkeysInputCombination.SecondaryButton = null;
                    }

                    hotkeysInputCombination.Axis = InputControllerAxis.RZAxis;
                    hotkeysInputCombination.AxisValueSign = AxisValueSign.MinusAxisSign;
                    OnHotkeysCombinationChanged();
                }
            }

            // Refreshes even when no branch matched, because the secondary button may already have
            // been cleared above.
            CheckAndFill(string.Empty);
        }

        #endregion EventHandling

        #region Help

        /// <summary>
        /// Appends "+" for PlusAxisSign and "-" for any other sign to the localized axis name, so
        /// YAxis with MinusAxisSign gives the Y label followed by "-"; an axis not listed yields an
        /// empty string.
        /// </summary>
        private static string AxisToString(InputControllerAxis ja, AxisValueSign jad)
        {
            string sign = jad == AxisValueSign.PlusAxisSign ? "+" : "-";
            switch (ja)
            {
                case InputControllerAxis.XAxis:
                {
                    return Strings.GUI.JoystickHotkeysBox.AxisX + sign;
                }
                case InputControllerAxis.YAxis:
                {
                    return Strings.GUI.JoystickHotkeysBox.AxisY + sign;
                }
                case InputControllerAxis.ZAxis:
                {
                    return Strings.GUI.JoystickHotkeysBox.AxisZ + sign;
                }
                case InputControllerAxis.RXAxis:
                {
                    return Strings.GUI.JoystickHotkeysBox.AxisRX + sign;
                }
                case InputControllerAxis.RYAxis:
                {
                    return Strings.GUI.JoystickHotkeysBox.AxisRY + sign;
                }
                case InputControllerAxis.RZAxis:
                {
                    return Strings.GUI.JoystickHotkeysBox.AxisRZ + sign;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes the binding into the watermark box as text. With no binding to show, the given
        /// default is written, so an empty default clears the box and a non-empty one replaces the
        /// previous binding's text.
        /// </summary>
        private void CheckAndFill(string defaultText)
        {
            HotInputCombination hotkeysInputCombination = HotkeysInputCombination;
            if (hotkeysInputCombination == null)
            {
                if (defaultText != null)
                {
                    InputControllerWaterMarkTextBox.InputText = defaultText;
                }
            }
            else
            {
                // The handlers always set and clear Axis and AxisValueSign together, which the
                // .Value reads rely on. With primary 3 and X+, the text is the button label, " 3 +
                // " and the X label with "+"; a secondary button is not shown next to an axis.
                if (hotkeysInputCombination.Axis != null && hotkeysInputCombination.PrimaryButton != null)
                {
                    InputControllerWaterMarkTextBox.InputText = Strings.GUI.JoystickHotkeysBox.JoystickButton + " " + hotkeysInputCombination.PrimaryButton + " + " + 
                        AxisToString(hotkeysInputCombination.Axis.Value, hotkeysInputCombination.AxisValueSign.Value);
                }
                else if (hotkeysInputCombination.Axis != null && hotkeysInputCombination.PrimaryButton == null)
                {
                    InputControllerWaterMarkTextBox.InputText = AxisToString(hotkeysInputCombination.Axis.Value, hotkeysInputCombination.AxisValueSign.Value);
                }
                else if (hotkeysInputCombination.Axis == null)
                {
                    // Buttons 1 and 4 read as the button label with 1, then " + ", then the button
                    // label with 4.
                    if (hotkeysInputCombination.PrimaryButton != null && hotkeysInputCombination.SecondaryButton != null)
                    {
                        InputControllerWaterMarkTextBox.InputText = Strings.GUI.JoystickHotkeysBox.JoystickButton + " " + hotkeysInputCombination.PrimaryButton + " + " +
                            Strings.GUI.JoystickHotkeysBox.JoystickButton + " " + hotkeysInputCombination.SecondaryButton;
                    }
                    else if (hotkeysInputCombination.PrimaryButton != null)
                    {
                        InputControllerWaterMarkTextBox.InputText = Strings.GUI.JoystickHotkeysBox.JoystickButton + " " + hotkeysInputCombination.PrimaryButton;
                    }
                    else if (defaultText != null)
                    {
                        InputControllerWaterMarkTextBox.InputText = defaultText;
                    }
                }
                else
                {
                    if (defaultText != null)
                    {
                        InputControllerWaterMarkTextBox.InputText = defaultText;
                    }
                }
            }
        }

        #endregion Help
    }
}
