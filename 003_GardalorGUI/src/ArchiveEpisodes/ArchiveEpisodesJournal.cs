using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Gardalor.GUI.ArchiveEpisodes
{
    internal sealed class ArchiveEpisodesJournal : UserControl, IDisposable
    {
        public ArchiveEpisodesJournal()
        {
            var error = new TextBlock { Margin = new Thickness(4) };
            error.SetBinding(TextBlock.TextProperty, new Binding(nameof(ArchiveEpisodeJournalVm.ErrorText)));
            DockPanel.SetDock(error, Dock.Top);

            var startTime = new FrameworkElementFactory(typeof(TextBlock));
            startTime.SetBinding(TextBlock.TextProperty, new Binding(nameof(ArchiveEpisode.StartTimeUtc)) { Converter = new UtcToLocalTimeConverter() });
            var episodes = new ListView { ItemTemplate = new DataTemplate { VisualTree = startTime }, Width = 300 };
            DockPanel.SetDock(episodes, Dock.Left);
            episodes.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ArchiveEpisodeJournalVm.Episodes)));
            episodes.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(ArchiveEpisodeJournalVm.SelectedEpisode)) { Mode = BindingMode.TwoWay });

            var panel = new DockPanel();
            panel.Children.Add(error);
            panel.Children.Add(episodes);
            var viewer = new ContentControl();
            viewer.SetBinding(ContentProperty, new Binding("Viewer.Viewer"));
            panel.Children.Add(viewer);
            Content = panel;
        }

        public void Dispose()
        {
        }
    }
}
