using System.Windows;
using System.Windows.Controls;
using GUISDK.Themes;

namespace Gardalor.GUI.Images
{
    public class GridTypeTemplate : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(GridTypeTemplate), new PropertyMetadata(false, OnIsSelectedChanged));

        private readonly Border _frame = new Border { BorderThickness = new Thickness(1) };
        private readonly Control _icon = new Control();

        public GridTypeTemplate(GridTypeSelectorUsing gridTypeSelectorUsing)
        {
            SelectorUsing = gridTypeSelectorUsing;
            _frame.Child = _icon;
            Content = _frame;
        }

        public GridTypeSelectorUsing SelectorUsing { get; }

        public ControlTemplate IconTemplate
        {
            get { return _icon.Template; }
            set { _icon.Template = value; }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var template = (GridTypeTemplate)d;
            template._frame.BorderBrush = (bool)e.NewValue ? StyleDictionary.OrangeBrush : null;
        }
    }
}
