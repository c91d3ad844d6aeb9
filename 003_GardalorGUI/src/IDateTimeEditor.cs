/*
 * Date-time text editor: steps the current item up or down, inserts text, reads the value.
 */
namespace Gardalor.GUI
{
    internal interface IDateTimeEditor
    {
        string TextValue { get; }

        bool Down();

        DateTimeEditorFormatItem GetDateTimeItem();

        long GetTextValue();

        bool InsertString(string inserted);

        bool Up();
    }
}
