// Stand-in for DarkTonic.MasterAudio.MasterAudio (the audio manager plug-in): a component whose
// child objects are its sound groups (MasterAudioGroup, each with SoundGroupVariation children). The
// static API works on the live instance. There is no sound device: a play marks a variation of the
// group as playing; the master volume is kept, and muting a bus has nothing to silence.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        private static MasterAudio instance;
        private static float masterVolumeLevel = 1f;

        static MasterAudio()
        {
            EngineLoop.OnReset += delegate
            {
                instance = null;
                masterVolumeLevel = 1f;
            };
        }

        protected void Awake()
        {
            instance = this;
        }

        public static float MasterVolumeLevel
        {
            get { return masterVolumeLevel; }
            set { masterVolumeLevel = value; }
        }

        public static PlaySoundResult PlaySound(string sType)
        {
            return Play(sType, null);
        }

        public static void PlaySoundAndForget(string sType)
        {
            Play(sType, null);
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            return Play(sType, variationName);
        }

        public static void PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f)
        {
            Play(sType, null);
        }

        public static void PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            Play(sType, variationName);
        }

        public static void PlaySound3DAndForget(string sType, Transform sourceTrans, bool attachToSource = false)
        {
            Play(sType, null);
        }

        /// <summary>
        /// Adds a group made from the dynamic group's variations (their audio clips) under the live
        /// instance; a group of that name that already exists is kept as it is.
        /// </summary>
        public static Transform CreateNewSoundGroup(DynamicSoundGroup aGroup, string groupName, bool errorOnExisting)
        {
            if (instance == null)
            {
                return null;
            }
            MasterAudioGroup existing = GrabGroup(groupName, false);
            if (existing != null)
            {
                return existing.transform;
            }
            GameObject groupObject = new GameObject(groupName);
            groupObject.transform.parent = instance.transform;
            groupObject.AddComponent<MasterAudioGroup>();
            foreach (DynamicGroupVariation source in aGroup.groupVariations)
            {
                GameObject variationObject = new GameObject(source.name);
                variationObject.transform.parent = groupObject.transform;
                AudioSource sourceAudio = source.GetComponent<AudioSource>();
                AudioSource audio = variationObject.AddComponent<AudioSource>();
                if (sourceAudio != null)
                {
                    audio.clip = sourceAudio.clip;
                }
                variationObject.AddComponent<SoundGroupVariation>();
            }
            return groupObject.transform;
        }

        public static AudioGroupInfo GetGroupInfo(string sType)
        {
            return GrabGroup(sType, false) == null ? null : new AudioGroupInfo();
        }

        /// <summary>
        /// The live instance's group of that name, or null.
        /// </summary>
        public static MasterAudioGroup GrabGroup(string sType, bool logIfMissing = true)
        {
            if (instance == null)
            {
                return null;
            }
            foreach (MasterAudioGroup group in instance.GetComponentsInChildren<MasterAudioGroup>(true))
            {
                if (!group.removed && group.name == sType)
                {
                    return group;
                }
            }
            return null;
        }

        public static void RemoveSoundGroup(Transform groupTrans)
        {
            MasterAudioGroup group = groupTrans.GetComponent<MasterAudioGroup>();
            if (group != null)
            {
                group.removed = true;
                Destroy(groupTrans.gameObject);
            }
        }

        public static void MuteBus(string busName)
        {
        }

        public static void UnmuteEverything()
        {
        }

        /// <summary>
        /// Stops every variation of every group.
        /// </summary>
        public static void StopMixer()
        {
            if (instance != null)
            {
                foreach (SoundGroupVariation variation in instance.GetComponentsInChildren<SoundGroupVariation>(true))
                {
                    variation.Stop();
                }
            }
        }

        /// <summary>
        /// A group that the live instance does not hold (or no instance) gives null, as a failed play.
        /// </summary>
        private static PlaySoundResult Play(string sType, string variationName)
        {
            MasterAudioGroup group = GrabGroup(sType, false);
            SoundGroupVariation variation = group == null ? null : group.Play(variationName);
            return variation == null ? null : new PlaySoundResult(variation);
        }

        public class AudioGroupInfo
        {
        }

        [Serializable]
        public class Playlist
        {
            public string playlistName;
            public List<MusicSetting> MusicSettings = new List<MusicSetting>();
        }
    }
}
