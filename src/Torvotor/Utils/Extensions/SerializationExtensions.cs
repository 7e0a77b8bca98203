using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Torvotor.Utils.Extensions
{
    /// <summary>
    /// Keeps objects in PlayerPrefs as XML text under a key. XmlSerializer writes the public fields
    /// and needs a public parameterless constructor on every type it stores.
    /// </summary>
    public static class SerializationExtensions
    {
        /// <summary>
        /// Returns the object stored under the key, or null (default) when nothing is stored there
        /// or the stored text can't be read as a T.
        /// </summary>
        public static T LoadFromPlayerPrefs<T>(this string key)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return default(T);
            }
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (StringReader reader = new StringReader(PlayerPrefs.GetString(key)))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Stores the object under the key, replacing what was there, and writes PlayerPrefs out
        /// at once so it survives the app being killed.
        /// </summary>
        public static void SaveToPlayerPrefs(this object obj, string key)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                PlayerPrefs.SetString(key, writer.ToString());
            }
            PlayerPrefs.Save();
        }
    }
}
