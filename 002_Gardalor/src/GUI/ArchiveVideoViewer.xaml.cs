/*
 * Hosts an archive viewer loaded at run time from GUI.dll in the executable's folder. The first
 * concrete type that implements IArchiveViewer is created and, if it is a UserControl, added as
 * this control's child with its print and save buttons shown and fill display mode set.
 * SwitchToChannel and Play forward to that loaded viewer.
 */
using System;
using Gardalor;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;


namespace Gardalor.GUI
{

    public partial class ArchiveVideoViewer : UserControl
    {
        IArchiveViewer _archiveViewer;

        #region Конструкторы

        public ArchiveVideoViewer()
        {
            InitializeComponent();
            LoadArchiveViewerFromDll();
        }
        #endregion

        private void LoadArchiveViewerFromDll()
        {
            string dllPath = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath),
                "GUI.dll"
                );

            string myInterfaceName = typeof(IArchiveViewer).ToString();
            Assembly asm = Assembly.LoadFrom(dllPath);
            Type[] alltypes = asm.GetTypes();



            foreach (Type type in alltypes)
            {
                // Types are matched by the interface's full name. Abstract types are skipped
                // because Activator cannot create them. The first match ends the search.
                Type iface = type.GetInterface(myInterfaceName);
                if (iface != null && !type.IsAbstract)
                {
                    _archiveViewer = System.Activator.CreateInstance(type) as IArchiveViewer;
                    break;
                }
            }

            // If no type matched, or the instance is not a UserControl, nothing is added and the
            // button setup below is skipped.
            UserControl archiveControl = _archiveViewer as UserControl;
            if (archiveControl == null) { return; }

            // A NaN size lets WPF size the control automatically, so together with Stretch the
            // viewer fills the host.
            archiveControl.Width = double.NaN;
            archiveControl.Height = double.NaN;
            archiveControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            archiveControl.VerticalAlignment = VerticalAlignment.Stretch;

            AddChild(archiveControl);

            _archiveViewer.SetPrintBtnVisibility(true);
            _archiveViewer.SetSaveBtnVisibility(true);
            _archiveViewer.SetFillDisplayMode();
        }
        public void SwitchToChannel(Guid newChannelId)
        {

            _archiveViewer.SwitchToChannel(newChannelId);
        }
        public void Play(DateTime findTime)
        {

            _archiveViewer.FindFrameNearestToTimeAction(Guid.Empty, findTime);
        }
    }
}
