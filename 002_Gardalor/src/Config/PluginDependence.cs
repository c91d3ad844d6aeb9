/*
 * Loads a PluginDependence from an XML file with XmlSerializer, which fills the public
 * DependenceFilename field from the element of the same name.
 */
namespace Gardalor.Config 
{
    #region using
    using System;
    using System.Xml.Serialization;
    using System.IO;
    #endregion // using

    [Serializable]
    public class PluginDependence
    {
        #region static methods

        public static PluginDependence Deserialize(string fileName)
        {
            // Any exception, such as a missing file or malformed XML, is caught and turned into a
            // null result rather than thrown, so callers must check for null.
            try
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(PluginDependence));

                byte[] xmlBytes = File.ReadAllBytes(fileName);
                if (xmlBytes != null)
                {
                    using (MemoryStream stream = new MemoryStream(xmlBytes))
                    {
                        PluginDependence plugDependence = (PluginDependence)Serializer.Deserialize(stream);
                        return plugDependence;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion // static methods

        #region	public fields
        public string DependenceFilename;
        #endregion	// public fields
    }
}
