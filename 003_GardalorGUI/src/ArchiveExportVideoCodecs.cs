/*
 * Lists the AVI video codecs offered for 24-bit 640x480 frames and fills the export settings'
 * video codec combo box with them as "name (description)". It selects the first codec and gives
 * that codec the quality value from the settings slider.
 */
using Gardalor.Avi;

namespace Gardalor.GUI
{
    internal class ArchiveExportVideoCodecs : CodecsHelper<AviVideoCodecBase>
    {
        private readonly AviVideoFormat _aviVideoFormat;

        /// <summary>
        /// The frame format is filled in before the codec list is requested, so the list is built
        /// for that format.
        /// </summary>
        public ArchiveExportVideoCodecs()
        {
            _aviVideoFormat.frameBitCount = 24;
            _aviVideoFormat.frameHeight = 480;
            _aviVideoFormat.frameWidth = 640;
            Codecs = AviVideoCodecBase.GetCodecList(_aviVideoFormat);
        }

        public override void ApplyToAviSettings(ArchiveExportAviSettings settings)
        {
            settings.VideoCodecComboBox.Items.Clear();

            if (Codecs != null)
                foreach (AviVideoCodecBase i in Codecs)
                {
                    settings.VideoCodecComboBox.Items.Add(string.Format("{0} ({1})", i.CodecName, i.CodecDescription));
                }

            // Selecting index 0 first keeps the SelectedIndex lookup below in range; an empty or
            // null list leaves nothing selected and no quality set.
            if (Codecs != null && Codecs.Count != 0)
                settings.VideoCodecComboBox.SelectedIndex = 0;

            // Only the codec selected at this point, the first one, gets the slider quality.
            if (Codecs != null && Codecs.Count != 0)
                Codecs[settings.VideoCodecComboBox.SelectedIndex].CompressionQuality =
                    (uint) settings.VideoSlQuality.Value;
        }
    }
}
