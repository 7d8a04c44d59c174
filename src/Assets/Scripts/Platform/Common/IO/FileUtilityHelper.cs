using log4net;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Platform.Common.IO
{
    /// <summary>
    /// This class is a helper class for loading and saving an serializable class utilizing XML.
    /// This class contains valid implementations and is located in the common folder so it can
    /// be shared between implemenations. To do the actual loading of the file, the platform specific
    /// FileUtility must be created and assigned to the platform for the file operation to occur
    /// properly on the correct platform.
    /// </summary>
    ///
    /// <example>How to use the FileUtilityHelper to save and load a file</example>
    /// <description>
    /// FileUtilityHelper.Save<ExampleSerializableObject>("FileNameAndPath.xml", objectInstance);
    /// FileUtilityHelper.LoadFile<ExampleSerializableObject>("FileNameAndPath.xml", out objectLoadInstance);
    ///
    /// //or
    ///
    /// FileUtilityHelper.Save<ExampleSerializableObject>("FileNameAndPath.xml", objectInstance,
    ///             delegate(bool success){ Debug.Log ("Save was a suceess: " + success); });
    /// FileUtilityHelper.LoadFile<ExampleSerializableObject>("FileNameAndPath.xml", delegate(ExampleSerializableObject loadedObject, bool success){ Debug.Log ("Load was a suceess: " + success); });
    /// </description>
    public class FileUtilityHelper
    {
        /// <summary>
        /// Shared by both load and both save overloads. Load failures are logged as warnings and
        /// save failures as errors.
        /// </summary>
        protected static readonly ILog logger = LogManager.GetLogger(typeof(FileUtilityHelper));

        /// <summary>
        /// Loads the given file and calls the delegate with the results
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The file to load</param>
        /// <param name="usePersistentDataPath">If true, path will be combined with Application.persistentDataPath</param>
        /// <param name="onComplete">The delegate to call on completed</param>
        public static void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null)
        {
            // Runs synchronously and calls onComplete exactly once, before returning. It gets
            // either the object and true, or default(T) (null for reference types) and false if
            // the file is missing, unreadable or doesn't match T.
            T result;
            bool success = false;
            string fullPath = path;
            if (usePersistentDataPath)
            {
                // A rooted path passes through unchanged, because Path.Combine drops the first
                // part when the second is absolute.
                fullPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to load \"{0}\"...", fullPath);
            try
            {
                // A byte-order mark in the file still decides the encoding; without one the bytes
                // are read as UTF-8.
                using (StreamReader stream = new StreamReader(fullPath, System.Text.Encoding.UTF8))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    result = (T)serializer.Deserialize(stream);
                }

                success = true;

                logger.InfoFormat("Successfully loaded \"{0}\".", fullPath);
            }
            catch (Exception e)
            {
                // Every exception, including a missing file, is caught here; nothing is rethrown
                // to the caller.
                logger.WarnFormat("Failed to load \"{0}\": {1}", fullPath, e.Message);
                result = default(T);
            }

            // Called outside the try, so an exception thrown by the callback reaches the caller
            // instead of being reported as a load failure.
            if (onComplete != null)
            {
                onComplete(result, success);
            }
        }

        /// <summary>
        /// Saves the given object and calls the delegate with the results
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The file to load</param>
        /// <param name="obj">The object to save</param>
        /// <param name="usePersistentDataPath">If true, path will be combined with Application.persistentDataPath</param>
        /// <param name="onComplete">The delegate to call on completed</param>
        public static void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null)
        {
            // Same combining rule as loading, so a file must be loaded with the same
            // usePersistentDataPath value it was saved with.
            string fullPath = path;
            if (usePersistentDataPath)
            {
                fullPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to save \"{0}\"...", fullPath);
            bool success = false;
            try
            {
                // The object is serialized in memory first and only then overwrites any existing
                // file; 1024 sets the write buffer size.
                using (MemoryStream buffer = new MemoryStream())
                {
                    using (StreamWriter stream = new StreamWriter(buffer, System.Text.Encoding.UTF8, 1024))
                    {
                        // Uses the runtime type of obj, so a subclass is written as its own type. A
                        // null obj throws here and is reported as a failed save.
                        XmlSerializer serializer = new XmlSerializer(obj.GetType());
                        serializer.Serialize(stream, obj);
                    }
                    File.WriteAllBytes(fullPath, buffer.ToArray());
                }

                success = true;

                logger.InfoFormat("Successfully saved \"{0}\".", fullPath);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to save \"{0}\": {1}", fullPath, e.Message);
            }

            // Fires once whether or not the save worked, and outside the try, so callback
            // exceptions propagate.
            if (onComplete != null)
            {
                onComplete(success);
            }
        }

        /// <summary>
        /// Load the given file and returns the result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The file to load</param>
        /// <param name="usePersistentDataPath">If true, path will be combined with Application.persistentDataPath</param>
        /// <param name="result">The retrieved object</param>
        /// <returns>true If successfully loaded.</returns>
        public static bool LoadFile<T>(string path, out T result, bool usePersistentDataPath = true)
        {
            // On any failure this returns false with result set to default(T), so the out value is
            // always assigned.
            string fullPath = path;

            if (usePersistentDataPath)
            {
                fullPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to load \"{0}\"...", fullPath);
            try
            {
                using (StreamReader stream = new StreamReader(fullPath, System.Text.Encoding.UTF8))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    result = (T)serializer.Deserialize(stream);
                }

                logger.InfoFormat("Successfully loaded \"{0}\".", fullPath);
                return true;
            }
            catch (Exception e)
            {
                logger.WarnFormat("Failed to load \"{0}\": {1}", fullPath, e.Message);
            }

            // Reached only after a caught exception; the success path has already returned inside
            // the try.
            result = default(T);
            return false;
        }

        /// <summary>
        /// Saves the given object to the specified file path.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The file to save to</param>
        /// <param name="obj">The object to save</param>
        /// <param name="waitForComplete">[NOT AVAILABLE] Unused.</param>
        /// <param name="usePersistentDataPath">If true, path will be combined with Application.persistentDataPath</param>
        public static void Save<T>(string path, T obj, bool waitForComplete = true, bool usePersistentDataPath = true)
        {
            // Failures are only logged and nothing is reported back, so callers that need the
            // outcome should use the callback overload.
            string fullPath = path;

            if (usePersistentDataPath)
            {
                fullPath = Path.Combine(Application.persistentDataPath, path);
            }

            logger.InfoFormat("Attempting to save \"{0}\"...", fullPath);
            try
            {
                using (MemoryStream buffer = new MemoryStream())
                {
                    using (StreamWriter stream = new StreamWriter(buffer, System.Text.Encoding.UTF8, 1024))
                    {
                        XmlSerializer serializer = new XmlSerializer(obj.GetType());
                        serializer.Serialize(stream, obj);
                    }
                    File.WriteAllBytes(fullPath, buffer.ToArray());
                }

                logger.InfoFormat("Successfully saved \"{0}\".", fullPath);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to save \"{0}\": {1}", fullPath, e.Message);
            }
        }
    }
}
