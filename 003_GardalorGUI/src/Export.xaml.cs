using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Gardalor.Archiving;
using Gardalor.GUI.Archive.Report.Export;
using Gardalor.GUI.Archive.Report.Export.Services;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Выгрузка найденных журналом событий в файл CSV.
    /// </summary>
    internal partial class Export : IDisposable
    {
        private const int PageSize = 500;

        private UnifiedLogEventsSearchParams _searchParams;
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public Export()
        {
            InitializeComponent();
        }

        public event Action Closed;

        public void SetOptions(UnifiedLogEventsSearchParams searchParams, ExportDtConverter converter)
        {
            _searchParams = searchParams;
            StatusText.Text = string.Empty;
            ExportButton.IsEnabled = true;
        }

        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
        }

        private async void ExportButton_OnClick(object sender, RoutedEventArgs e)
        {
            var unifiedLog = AncestorHelper.FindVisualParent<UnifiedLog>(this);
            if (unifiedLog == null || _searchParams == null)
            {
                return;
            }

            var dialogResult = new SaveToFileDialogService().ShowDialog(new DialogParams
            {
                Title = Localization.Strings.GUI.EventsWindow.Export.SaveDialogTitle,
                FileName = "Events.csv",
                Filter = Localization.Strings.AutoVPRSPlugin.ExportControlMain.CSVFiles
            });
            if (!dialogResult.IsSuccessfully)
            {
                return;
            }

            ExportButton.IsEnabled = false;
            _cancellationTokenSource = new CancellationTokenSource();
            try
            {
                var csv = new StringBuilder();
                var offset = 0;
                while (true)
                {
                    var result = await unifiedLog.ArchiveEventsReader.FindUnifiedLogEventsAsync(GetPage(offset));
                    var events = result?.EventsWithInitiator ?? new IArchiveEventWithInitiator[0];
                    foreach (var item in events.Select(unifiedLog.UnifiedLogHelper.GetUnifiedLogItem))
                    {
                        csv.AppendLine(string.Join(";", item.DateTime.ToString(CultureInfo.CurrentCulture), ExportHelper.EscapeCsvCell(item.ChannelName, ';'), ExportHelper.EscapeCsvCell(item.EventName, ';'), item.IsAlarm.ToString()));
                    }

                    if (events.Length < PageSize)
                    {
                        break;
                    }

                    offset += events.Length;
                }

                var data = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray();
                await new FileWriterService().WriteAsync(dialogResult.SelectedFileName, data, _cancellationTokenSource.Token);
                StatusText.Text = Localization.Strings.GUI.Archive.Report.ExportFinished;
            }
            catch (Exception ex)
            {
                ex.LogHandledException("Error exporting the events of the journal");
                StatusText.Text = ex.Message;
            }
            finally
            {
                ExportButton.IsEnabled = true;
            }
        }

        private UnifiedLogEventsSearchParams GetPage(int offset)
        {
            return new UnifiedLogEventsSearchParams(
                _searchParams.SelectedChannels,
                _searchParams.SelectedCategories,
                _searchParams.SelectedEventTypes,
                _searchParams.StartTime,
                _searchParams.FinishTime,
                _searchParams.SelectedInitiatorTypes,
                _searchParams.SelectedInitiators,
                _searchParams.IsSearchFromBegin,
                offset,
                PageSize,
                _searchParams.Comment,
                _searchParams.TypeAndCategoryComparisonType,
                _searchParams.EventInitiatorFilter);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            _cancellationTokenSource.Cancel();
            Closed?.Invoke();
        }
    }
}
