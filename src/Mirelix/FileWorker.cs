/*
 * Persists objects with DataContractSerializer under the app's persistent data folder, optionally
 * gzip-compressed. Saving and loading must use the same compress flag, or the read fails.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using UnityEngine;

namespace Mirelix
{
    /// <summary>
    /// Saves and loads objects ([Serializable] fields) as files in Application.persistentDataPath.
    /// </summary>
    public static class FileWorker
    {
        public static void SaveDataToAppPersist<T>(string fileName, T data, bool compress)
        {
            // Creates the folder if it is missing, so File.Create does not fail on a fresh
            // install. An existing file is overwritten.
            Directory.CreateDirectory(Application.persistentDataPath);
            // The inner gzip stream is disposed before the file, so its final compressed block is
            // written out before the file closes.
            using (Stream file = File.Create(Path.Combine(Application.persistentDataPath, fileName)))
            using (Stream s = compress ? new GZipStream(file, CompressionMode.Compress) : file)
            {
                new DataContractSerializer(typeof(T)).WriteObject(s, data);
            }
        }

        /// <summary>
        /// safe: a missing or unreadable file gives default(T) instead of throwing.
        /// </summary>
        public static T LoadDataFromAppPersistFile<T>(string fileName, bool safe, bool compress)
        {
            string path = Path.Combine(Application.persistentDataPath, fileName);
            try
            {
                using (Stream file = File.OpenRead(path))
                using (Stream s = compress ? new GZipStream(file, CompressionMode.Decompress) : file)
                {
                    return (T)new DataContractSerializer(typeof(T)).ReadObject(s);
                }
            }
            catch (Exception e) when (safe)
            {
                // When safe is false, the filter does not match and the exception reaches the
                // caller without being logged.
                Debug.Log("Can't load " + fileName + ": " + e.Message);
                return default(T);
            }
        }
    }
}
