/*
 * Shows RTF content in the tbInfo control, loaded from a file path or from a stream.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for RTFInfo.xaml
    /// </summary>
    public partial class RtfInfo
    {
        public RtfInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loading waits for the Loaded event, and the path or stream is held in the handler until
        /// then.
        /// </summary>
        public RtfInfo(string fileName):
            this()
        {
            Loaded += (a, b) => LoadFile(fileName);
        }
        public RtfInfo(System.IO.Stream stream) :
            this()
        {
            Loaded += (a, b) => LoadFromStream(stream);
        }

        public void LoadFile(string fileName)
        {
            // Opens the file read-only and closes it after loading; a missing file throws.
            using(var file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                tbInfo.Selection.Load(file, DataFormats.Rtf);
        }
        public void LoadFromStream(System.IO.Stream stream)
        {
            // The stream is not disposed here, so the caller keeps ownership of it.
            tbInfo.Selection.Load(stream, DataFormats.Rtf);
        }
    }
}
