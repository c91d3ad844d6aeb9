/*
 * Code-behind for the export panel that only loads its markup; TryClose always agrees and Dispose
 * does nothing.
 */
using System;
using System.Windows.Controls;
using GUISDK;

namespace Gardalor.GUI.Archive.Report.Export
{
    public partial class ExportView : UserControl, ICloseableContent
    {
        public ExportView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
        }

        public event Action Closed;
        public bool TryClose()
        {
            return true;
        }
    }
}
