using System.Collections.Generic;
using UnityEngine;
using TOS;

namespace ResourcesManager
{
    public class AudioLoader
    {
        public static class BGM
        {
            static readonly Dictionary<BgmId, AudioClip> clips = new Dictionary<BgmId, AudioClip>();

            // Unpacks each piece's downloaded bundle, if there is one, and loads its clip ahead of play, keeping it loaded.
            public static void Preload(List<BgmId> bgmIds)
            {
                foreach (BgmId bgmId in bgmIds)
                {
                    if (bgmId == BgmId.NONE || clips.ContainsKey(bgmId))
                    {
                        continue;
                    }
                    BundleManager.Preload(TOS.Common.GetPath.BackgroundMusic(bgmId, true));
                    clips[bgmId] = Resources.Load<AudioClip>(TOS.Common.GetPath.BackgroundMusic(bgmId));
                }
            }
        }
    }
}
