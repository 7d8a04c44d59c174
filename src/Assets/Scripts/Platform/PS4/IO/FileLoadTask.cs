using System;
using System.IO;
using log4net;

namespace Assets.Scripts.Platform.PS4.IO
{
    /// <summary>
    /// Part of an async task list that is used for loading a file and an OnComplete delegate
    /// to load the given file when completed.
    /// </summary>
    /// <typeparam name="T">The type of the object being loaded</typeparam>
    public class FileLoadTask<T> : AbstractFileLoadTask
    {
        public LoadComplete<T> OnComplete;

        protected readonly ILog logger = LogManager.GetLogger(typeof(AbstractFileLoadTask));

        /// <summary>
        /// When OnComplete is set it is called exactly once: with the object and true, or with
        /// default(T) and false if either the read or deserialization failed.
        /// </summary>
        public override void ExecuteOnComplete(byte[] bytes, bool success)
        {
            if (success)
            {
                T result;
                try
                {
                    logger.Info("Deserializing...");
                    // StreamReader reads UTF-8 unless a byte-order mark says otherwise, which
                    // matches the UTF-8 files the shared helper writes.
                    using (StreamReader stream = new StreamReader(new MemoryStream(bytes)))
                    {
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                        result = (T)serializer.Deserialize(stream);
                        logger.Info("Deserialization successful!");
                    }
                }
                catch (Exception e)
                {
                    logger.InfoFormat("Failed to deserialize! {0}", e.Message);
                    result = default(T);
                    // A successful read with bad content is reported to the callback as a failure.
                    success = false;
                }

                if (OnComplete != null)
                {
                    // Outside the try, so an exception thrown by the callback propagates instead
                    // of being logged as a deserialize failure.
                    OnComplete(result, success);
                }
            }
            else
            {
                if (OnComplete != null)
                {
                    OnComplete(default(T), false);
                }
            }
        }
    }
}
