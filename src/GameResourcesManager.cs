/*
 * Holds the game's state across scenes as a singleton. Most properties read and write PlayerPrefs
 * on every access, with no cached copy. The setters for sound and no-ads raise their events, and
 * ChangeGameProcess raises OnChangeGameProcess while SetGameProcess does not.
 */
using System;
using UnityEngine;

namespace net.priririx.dotdouble
{
    /// <summary>
    /// The game's state across scenes. Levels, sound, no-ads and the rewarded-video consent are kept
    /// in PlayerPrefs; the game-over state of the level only in memory.
    /// </summary>
    public class GameResourcesManager : Singleton<GameResourcesManager>
    {
        /// <summary>
        /// Each event is null with no subscribers, which is why every raise is checked first.
        /// </summary>
        public event Action<GameProcess> OnChangeGameProcess;
        public event Action<bool> OnChangeSoundState;
        public event Action<bool> OnNoAdsChangeState;

        public GameProcess Process { get; private set; }

        /// <summary>
        /// Kept only in memory: it survives scene reloads with the singleton but not a restart.
        /// </summary>
        public bool IsGameOverOnLevel { get; set; }
        public int CountGameOverOnLevel { get; set; }

        public void ChangeGameProcess(GameProcess process)
        {
            Process = process;
            if (OnChangeGameProcess != null)
            {
                OnChangeGameProcess(process);
            }
        }

        /// <summary>
        /// Sets the process without raising the event.
        /// </summary>
        public void SetGameProcess(GameProcess process)
        {
            Process = process;
        }

        public int CurrentLevel
        {
            // Level 1 when the key has never been written.
            get { return PlayerPrefs.GetInt("CurrentLevel", 1); }
            set { PlayerPrefs.SetInt("CurrentLevel", value); }
        }

        public int MaxLevel
        {
            get { return PlayerPrefs.GetInt("MaxLevel", 1); }
            set { PlayerPrefs.SetInt("MaxLevel", value); }
        }

        public bool IsSoundEnable
        {
            // Stored as 1 or 0; a missing key means sound on, and any value other than 1 reads as
            // off.
            get { return PlayerPrefs.GetInt("IsSoundEnable", 1) == 1; }
            set
            {
                PlayerPrefs.SetInt("IsSoundEnable", value ? 1 : 0);
                if (OnChangeSoundState != null)
                {
                    OnChangeSoundState(value);
                }
            }
        }

        public bool IsNoAds
        {
            // A missing key reads as ads shown.
            get { return PlayerPrefs.GetInt("IsNoAds", 0) == 1; }
            set
            {
                PlayerPrefs.SetInt("IsNoAds", value ? 1 : 0);
                if (OnNoAdsChangeState != null)
                {
                    OnNoAdsChangeState(value);
                }
            }
        }

        public bool IsAcceptViewRewardedAds
        {
            get { return PlayerPrefs.GetInt("IsAcceptViewRewardedAds", 0) == 1; }
            set { PlayerPrefs.SetInt("IsAcceptViewRewardedAds", value ? 1 : 0); }
        }
    }
}
