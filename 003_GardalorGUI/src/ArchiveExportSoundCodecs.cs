/*
 * Lists the AVI sound codecs by name in the export settings' sound combo box and selects the first
 * one. ConfigureSoundCodec then sets up the sound quality slider for the codec at a given index.
 */
using Gardalor.Avi;

namespace Gardalor.GUI
{
    internal class ArchiveExportSoundCodecs : CodecsHelper<AviSoundCodecBase>
    {
        public ArchiveExportSoundCodecs()
        {
            Codecs = AviSoundCodecBase.GetCodecList();
        }

        public override void ApplyToAviSettings(ArchiveExportAviSettings settings)
        {
            settings.SoundCodecComboBox.Items.Clear();

            if (Codecs != null)
                foreach (AviSoundCodecBase i in Codecs)
                {
                    settings.SoundCodecComboBox.Items.Add(i.CodecName);
                }

            if (Codecs != null && Codecs.Count != 0)
                settings.SoundCodecComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Expects Codecs to be loaded and index to lie within it. A codec without quality support
        /// only disables the slider, and its previous range and value stay as they were.
        /// </summary>
        public void ConfigureSoundCodec(int index, ArchiveExportAviSettings settings)
        {
            settings.SoundSlQuality.IsEnabled = Codecs[index].SupportsQuality;
            if (Codecs[index].SupportsQuality)
            {
                // A codec with quality support starts at its maximum quality, and the slider spans
                // 0 to that maximum with steps of 1, e.g. 0..100 starting at 100.
                Codecs[index].CompressionQuality = Codecs[index].CompressionMaxQuality;
                settings.SoundSlQuality.Minimum = 0;
                settings.SoundSlQuality.Maximum = Codecs[index].CompressionMaxQuality;
                settings.SoundSlQuality.SmallChange = 1;
                settings.SoundSlQuality.Value = Codecs[index].CompressionMaxQuality;
            }
        }
    }
}
