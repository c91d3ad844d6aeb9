/*
 * Replaces WPF's default fonts and tooltip timing with values from the GUI SDK's StyleDictionary.
 * It overrides default font metadata for text elements, registers type-keyed implicit styles for
 * several controls in the application resources, and sets tooltip delays for every element.
 * ApplyTemplates must run only once, because OverrideMetadata throws when metadata is already
 * registered for a type, and Resources.Add throws on a duplicate key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GUISDK.Themes;

namespace Gardalor.GUI.Themes
{
    /// <summary>
    /// Игнорируем все первоначальные настройки шрифтов
    /// </summary>
    public static class GuiSdkStyleDictionary
    {
        public static void ApplyTemplates(Application current)
        {
            // Metadata overrides change the default value for every element of that type, so they
            // also cover text that no style reaches.
            TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement),
                new FrameworkPropertyMetadata(StyleDictionary.RegularFontFamily));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock),
                new FrameworkPropertyMetadata(StyleDictionary.RegularFontFamily));
            TextElement.FontSizeProperty.OverrideMetadata(typeof(TextElement),
                new FrameworkPropertyMetadata(StyleDictionary.RegularFontSize));
            TextBlock.FontSizeProperty.OverrideMetadata(typeof(TextBlock),
                new FrameworkPropertyMetadata(StyleDictionary.RegularFontSize));

            Style style = new Style(typeof(Control));
            style.Setters.Add(new Setter(Control.FontFamilyProperty, StyleDictionary.RegularFontFamily));
            style.Setters.Add(new Setter(Control.FontSizeProperty, StyleDictionary.RegularFontSize));

            // Each implicit style is based on the shared Control style, so the control inherits
            // both font setters. Keying it by type applies it to every instance without an
            // explicit Style reference.
            Style resizedStyle = new Style(typeof(TextBox), style);

            current.Resources.Add(typeof(TextBox), resizedStyle);

            resizedStyle = new Style(typeof(Label), style);

            current.Resources.Add(typeof(Label), resizedStyle);

            resizedStyle = new Style(typeof(ComboBox), style);

            current.Resources.Add(typeof(ComboBox), resizedStyle);

            resizedStyle = new Style(typeof(System.Windows.Controls.Primitives.ToggleButton), style);

            current.Resources.Add(typeof(System.Windows.Controls.Primitives.ToggleButton), resizedStyle);

            current.Resources.Add(typeof(ToolTip), StyleDictionary.LightToolTipStyle);
            // Tooltips appear after 500 ms and stay open for up to 60 seconds on every element.
            ToolTipService.InitialShowDelayProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(500));
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(60000));
        }
    }
}
