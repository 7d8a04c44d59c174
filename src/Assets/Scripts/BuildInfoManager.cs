/*
 * Loads build information from an XML text resource into one shared instance that is created on
 * first use, and can save it back out. Initialize lets only its first call read the resource.
 * Callers should run Initialize before reading BuildInfo, which stays null until then.
 */
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts.Platform;
using UnityEngine;

namespace Assets.Scripts
{
	public class BuildInfoManager
	{
		public static readonly string BUILD_INFO_PATH = "All/buildInfo";

		private bool initialized;

		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BuildInfoManager));

		public BuildInfo BuildInfo;

		protected static BuildInfoManager instance;

		public static BuildInfoManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new BuildInfoManager();
				}
				return instance;
			}
		}

		public void Initialize()
		{
			if (!initialized)
			{
				initialized = true;
				// The flag is set before loading, so a failed load is not retried on later calls.
				LoadInfo();
			}
		}

		private void LoadInfo()
		{
			BuildInfo buildInfo = null;
			TextAsset textAsset = GetTextAsset();
			if (textAsset != null)
			{
				using (StringReader input = new StringReader(textAsset.text))
				{
					// XmlSerializer maps the XML root onto BuildInfo; malformed text throws here
					// instead of falling back to the default.
					buildInfo = (BuildInfo)new XmlSerializer(typeof(BuildInfo)).Deserialize(input);
				}
			}
			if (buildInfo != null)
			{
				BuildInfo = buildInfo;
			}
			else
			{
				// A missing resource still leaves a usable object holding the placeholder version.
				BuildInfo = new BuildInfo();
			}
		}

		public void SaveBuildInfo(string path)
		{
			logger.Info("Saving build info.");
			AbstractFileUtility.Instance.Save(path, BuildInfo);
		}

		public TextAsset GetTextAsset()
		{
			TextAsset textAsset = Resources.Load<TextAsset>(BUILD_INFO_PATH);
			return textAsset;
		}
	}
}
