using System;
using System.Globalization;
using System.IO;

namespace Gardalor.GUI
{
    /// <summary>
    /// Отмечает файлом-флагом, что клиент, запущенный smoke-тестом, нарисовал кадр.
    /// </summary>
    public static class SmokeTestFrameRenderedFactMarker
    {
        public static bool IsCreateByRenderingIPrepRequired()
        {
            return !string.IsNullOrEmpty(SmokeTestMarkRecord.Instance.ClientSessionCode);
        }

        public static void PutFlag(string clientSessionCode)
        {
            if (string.IsNullOrEmpty(clientSessionCode))
            {
                return;
            }

            try
            {
                File.WriteAllText(GetFlagPath(clientSessionCode), DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
            }
            catch (IOException exception)
            {
                Logger.Error(exception, "Failed to put the smoke test frame rendered flag");
            }
        }

        public static string GetFlagPath(string clientSessionCode)
        {
            return Path.Combine(Path.GetTempPath(), "smoke_test_frame_rendered_" + clientSessionCode);
        }
    }
}
