/*
 * Saves and loads state objects as XML, creating the target folder before writing.
 */
using System.IO;
using System.Xml.Serialization;

namespace Hirez.Patcher
{
    /// <summary>
    /// Reads and writes the state files as XML.
    /// </summary>
    internal static class XmlStateFile
    {
        public static T Load<T>(string file)
        {
            using (Stream stream = File.OpenRead(file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void Save<T>(string file, T state)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (Stream stream = File.Create(file))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, state);
            }
        }
    }
}
