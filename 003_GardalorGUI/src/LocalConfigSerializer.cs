/*
 * Saves and loads a LocalConfig as binary data. Saving serializes into a memory stream and writes
 * its bytes to the file in one call. Loading reads the whole file into memory before it
 * deserializes. A failure in either direction is rethrown as a GardalorException named after the
 * method, with the original as its inner exception.
 */
using System;
using System.IO;
using Gardalor.Config;

namespace Gardalor.GUI
{
    internal static class LocalConfigSerializer
    {
        public static void SaveLocalConfig(LocalConfig localConfig, string localConfigFilePath)
        {
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    BinarySerializer.Serialize(memoryStream, localConfig);
                    FileUtils.WriteAllBinaryData(localConfigFilePath, memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                throw new GardalorException(nameof(SaveLocalConfig), ex);
            }
        }

        public static LocalConfig LoadLocalConfig(string localConfigFilePath)
        {
            try
            {
                LocalConfig localConfig;

                using (MemoryStream memoryStream = new MemoryStream(FileUtils.ReadAllBinaryData(localConfigFilePath)))
                {
                    localConfig = BinarySerializer.Deserialize<LocalConfig>(memoryStream);
                }

                // Repair runs inside the try block, so an exception it throws is wrapped as well,
                // and no config is returned in that case.
                localConfig.ValidateAndRepair();

                return localConfig;
            }
            catch (Exception ex)
            {
                throw new GardalorException(nameof(LoadLocalConfig), ex);
            }
        }
    }
}
