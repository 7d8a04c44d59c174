/*
 * Appends gameplay events as comma-separated rows to one analytics file under the application's
 * persistent data folder. The constructor opens the file, writing a header row when the file is
 * new, and takes a session number one past the last row's, so every row this instance writes
 * shares that SessionID. CreateTracker hands out AnalyticsTracker objects with distinct object ids
 * that report back through PublishEvent. Stop closes the writer, after which publishing only logs
 * an error.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using log4net;
using System;

public class AnalyticsManager
{
    protected static ILog logger = LogManager.GetLogger(typeof(AnalyticsManager));

    protected static string ANALYTICS_DIR = "analytics";
    protected static string ANALYTICS_FILENAME = "ktane.csv";

    protected StreamWriter analyticsFileWriter;
    protected Dictionary<string, int> trackerIds;
    protected string fileName;

    public int SessionID { get; protected set; }

    /// <summary>
    /// InitFile runs before trackerIds is set. A failure there is logged and leaves the writer
    /// null, so later PublishEvent calls fall into their own catch.
    /// </summary>
    public AnalyticsManager()
    {
        InitFile();
        trackerIds = new Dictionary<string, int>();
    }

    public void Stop()
    {
        if (analyticsFileWriter != null)
        {
            analyticsFileWriter.Close();
        }
    }

    private void InitFile()
    {
        try
        {
            string ktaneDir = Application.persistentDataPath;
            string dir = Path.Combine(ktaneDir, ANALYTICS_DIR);
            fileName = Path.Combine(dir, ANALYTICS_FILENAME);
            Directory.CreateDirectory(dir);

            if (!File.Exists(fileName))
            {
                string headers = "SessionID,EventType,ObjectId,TimeFocused,TimeTotal,Value\n";
                File.WriteAllText(fileName, headers);
            }

            SessionID = GetNextSessionID();
            analyticsFileWriter = new StreamWriter(fileName, true);
        }
        catch (Exception e)
        {
            logger.ErrorFormat("Unable to initialize Analytics manager: {0}\n{1}", e.Message, e.StackTrace);
        }
    }

    /// <summary>
    /// Reads the whole file down to its last line. An empty or header-only file gives 1, and a last
    /// row starting "7," gives 8. Any read or parse failure also falls back to 1.
    /// </summary>
    private int GetNextSessionID()
    {
        try
        {
            StreamReader file = new StreamReader(fileName);
            string lastLine = string.Empty;
            while (!file.EndOfStream)
            {
                lastLine = file.ReadLine();
            }
            file.Close();
            if (lastLine == string.Empty || lastLine.StartsWith("SessionID"))
            {
                // Empty or containing only headers
                return 1;
            }
            else
            {
                return int.Parse(lastLine.Split(',')[0]) + 1;
            }
        }
        catch (Exception e)
        {
            logger.ErrorFormat("Unable to GetNextSessionID: {0}\n{1}", e.Message, e.StackTrace);
            return 1;
        }
    }

    /// <summary>
    /// Repeated ids get a counter suffix: the first "Wire" stays "Wire", the second becomes
    /// "Wire2", and the third "Wire3".
    /// </summary>
    public AnalyticsTracker CreateTracker(string objectId)
    {
        if (trackerIds.ContainsKey(objectId))
        {
            int id = trackerIds[objectId] + 1;
            trackerIds[objectId] = id;
            objectId += id;
        }
        else
        {
            trackerIds.Add(objectId, 1);
        }
        AnalyticsTracker tracker = new AnalyticsTracker(this);
        tracker.ObjectId = objectId;
        return tracker;
    }

    /// <summary>
    /// Needs SceneManager.Instance.GameplayState.Bomb to be set. This lookup sits outside any try,
    /// so a missing bomb throws here instead of being logged.
    /// </summary>
    public void PublishBombState()
    {
        Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
        
        PublishEvent("StrikesSet", "Bomb", bomb.NumStrikesToLose, 0, 0);
        PublishEvent("TimeSet", "Bomb", bomb.TotalTime, 0, 0);
        PublishEvent("ComponentCountSet", "Bomb", bomb.GetSolvableComponentCount(), 0, 0);
        PublishEvent("GeneratorSeed", "Bomb", bomb.Seed, 0, 0);

        foreach (var component in bomb.BombComponents)
        {
            PublishEvent("ComponentAdded", component.GetType().Name, 0, 0, 0);
        }
    }

    public void PublishEvent(string type, string objectId, object value, float timeFocused, float timeTotal)
    {
        try
        {
            // Fields go out in header order, so value is moved to the end. Invariant culture keeps
            // the decimal point as '.', so a comma-decimal locale cannot split a float into extra
            // columns. Flushing every row keeps the file current even if Stop is never reached.
            analyticsFileWriter.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", SessionID, type, objectId, timeFocused, timeTotal, value));
            analyticsFileWriter.Flush();
        }
        catch (Exception e)
        {
            logger.ErrorFormat("Unable to publish Analytics event: {0}\n{1}", e.Message, e.StackTrace);
        }
    }
}
