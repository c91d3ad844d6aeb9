namespace Gardalor.GUI
{
    /// <summary>
    /// Specifies the format showing the date and/or time in the <see cref="DateTimePicker"/>
    /// </summary>
    public enum DateTimePickerFormat
    {
        /// <summary>
        ///  The DateTimePicker control displays the full date using the format set by using the System.Windows.Forms.DateTimePicker.LongDateFormat.
        /// </summary>
        Long,
        /// <summary>
        /// The DateTimePicker control displays the date using the format set by using the System.Windows.Forms.DateTimePicker.ShortDateFormat.
        /// </summary>
        Short,
        /// <summary>
        /// The DateTimePicker control displays the time using the format set by using the System.Windows.Forms.DateTimePicker.TimeFormat.
        /// </summary>
        Time,
        /// <summary>
        /// The DateTimePicker control displays the date and time using the custom format set by using the System.Windows.Forms.DateTimePicker.CustomeFormat.
        /// </summary>
        Custom

    }
}
