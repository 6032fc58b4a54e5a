/*
 * Plays sound effects and looping background music, with on/off switches for sound, music and
 * vibration that are saved in PlayerPrefs as 1 or 0. Effects play on a growing pool of
 * `AudioSource` clones made from `mAsItem` under `mItemRoot`, while music uses one dedicated clone
 * created in `Awake`. A clip is found by matching its name to the text of an `AudioSourceType`
 * value. Changing a switch stores it and re-applies volumes to the sources that already exist.
 */
using System.Collections.Generic;
using UnityEngine;
using AlbeRex;

namespace AlbeRex
{
    /// <summary>
    /// 音效管理器
    /// </summary>
    public class SoundsManger : SingleBehaviour<SoundsManger>
    {
        private const string Key_Shake = "Key_Shake";
        private const string Key_Sound = "Key_Sound";
        private const string Key_Music = "Key_Music";
        private const float SoundVolume = 1.0f;
        /// <summary>
        /// Volume given to the music source whenever music is enabled and not paused.
        /// </summary>
        static float BGVolume = 0.3f;
        bool _enableShake = true;
        public bool EnableShake
        {
            get { return _enableShake; }
            set
            {
                _enableShake = value;
                // Each setter saves right away, so the choice persists across sessions.
                PlayerPrefs.SetInt(Key_Shake, value == true ? 1 : 0);
            }
        }
        bool _enableSound = true;
        public bool EnableSound
        {
            get { return _enableSound; }
            set
            {
                _enableSound = value;
                PlayerPrefs.SetInt(Key_Sound, value == true ? 1 : 0);
                RefreshSoundVolume();
            }
        }

        bool _enableMusic = true;
        public bool EnableMusic
        {
            get { return _enableMusic; }
            set
            {
                _enableMusic = value;
                PlayerPrefs.SetInt(Key_Music, value == true ? 1 : 0);
                RefreshMusicVolume();
            }
        }

        public AudioSource mAsItem;
        public Transform mItemRoot;

        /// <summary>
        /// Clips searched by name; a clip must be named exactly like its `AudioSourceType` value to
        /// be found.
        /// </summary>
        [SerializeField]
        public List<AudioClip> mSoundGroup;

        /// <summary>
        /// 音效片源
        /// </summary>
        List<AudioSource> mPlayers = new List<AudioSource>();

        /// <summary>
        /// 背景片源
        /// </summary>
        AudioSource mMusicAdSource;


        /// <summary>
        /// 获取下一个可用的源
        /// </summary>
        /// <returns></returns>
        private AudioSource GetFreePlayer()
        {
            // Reuses the first source that is not playing; only when every source is busy is a new
            // one cloned. For example, with three busy sources a fourth is created and kept. The
            // pool never shrinks.
            foreach (var player in mPlayers)
            {
                if (!player.isPlaying)
                {
                    return player;
                }
            }

            var newPlayer = Instantiate(mAsItem, mItemRoot);
            mPlayers.Add(newPlayer);
            return newPlayer;
        }

        protected override void Awake()
        {
            base.Awake();
            // Writes the backing fields directly, so loading does not write the values back to
            // PlayerPrefs. Each setting defaults to 1 (enabled) when no value has been saved.
            _enableShake = PlayerPrefs.GetInt(Key_Shake, 1) == 1;
            _enableMusic = PlayerPrefs.GetInt(Key_Music, 1) == 1;
            _enableSound = PlayerPrefs.GetInt(Key_Sound, 1) == 1;
            // Creates the music source only once, even if `Awake` runs again.
            if (mMusicAdSource == null)
            {
                mMusicAdSource = Instantiate<AudioSource>(mAsItem, mItemRoot);
            }

        }

        private bool _isBGPause = false;
        /// <summary>
        /// 刷新全部音效里面的 音量
        /// </summary>
        private void RefreshSoundVolume()
        {
            foreach (var player in mPlayers)
            {
                // Effects get `SoundVolume` (1.0) only when sound is enabled and `_isBGPause` is
                // false; otherwise they get 0.
                player.volume = _enableSound && (_isBGPause == false) ? SoundVolume : 0f;
            }
        }

        private void RefreshMusicVolume()
        {
            if (mMusicAdSource)
            {
                mMusicAdSource.volume = _enableMusic && (_isBGPause == false) ? BGVolume : 0f;
            }
        }

        public void PlaySound(AudioSourceType _type, bool standAlone = true, float strength = 1f)
        {
            RefreshGroupPlayCount();
            AudioSource freePlayer = GetFreePlayer();
            AudioClip clip = GetClip(_type.ToString());
            if (clip)
            {
                freePlayer.clip = clip;
                // The volume here is `strength`, not `SoundVolume`. So an effect played at 0.5
                // goes to 1.0 if `EnableSound` is later set to true while it is still attached.
                freePlayer.volume = _enableSound ? strength : 0f;
                // Stopping first makes a reused source restart the new clip from the beginning.
                freePlayer.Stop();
                freePlayer.Play();
            }
        }

        public void PlayMusic(AudioSourceType _type)
        {
            AudioClip clip = GetClip(_type.ToString());
            if (clip)
            {
                // Replaces whatever music is playing; if no clip matches, the current music keeps
                // going.
                mMusicAdSource.clip = clip;
                mMusicAdSource.volume = _enableMusic ? BGVolume : 0f;
                mMusicAdSource.Stop();
                mMusicAdSource.Play();
                mMusicAdSource.loop = true;
            }
        }
        /// <summary>
        /// 震动
        /// </summary>
        public void Shake()
        {
            // Vibration is attempted only on mobile platforms and only when `EnableShake` is true.
            if (!Application.isMobilePlatform)
            {
                return;
            }
            if (EnableShake)
            {
                //https://docs.unity3d.com/cn/2018.4/ScriptReference/Handheld-Vibrate.html
                //开始单次震动
                Handheld.Vibrate();
            }
        }
        private AudioClip GetClip(string clipName)
        {
            foreach (var clip in mSoundGroup)
            {
                if (clip.name == clipName)
                {
                    return clip;
                }
            }
            // Returns null when no clip matches, which makes `PlaySound` and `PlayMusic` do
            // nothing.
            return null;
        }


        /// <summary>
        /// 暂停或关闭IOS的所有音效
        /// </summary>
        /// <param name="pause"></param>
        public void PauseAllSoundIniOS(bool pause)
        {
        }

        #region 刷新音效组的播放限制
        /// <summary>
        /// 刷新音效播放的数量限制
        /// </summary>
        private void RefreshGroupPlayCount()
        {
      
        }
        #endregion
    }

    /// <summary>
    /// 通过设置这个类，可以设置某个音效的播放张数。
    /// 比如说喵你太美，一次男喵，一次女喵叫就够了。
    /// </summary>
    [System.Serializable]
    public class SoundGroup
    {
        /// <summary>
        /// 同类音效最大播放数量
        /// </summary>
        public int maxPlayCount;
        /// <summary>
        /// 当前播放数量
        /// </summary>
        [HideInInspector]
        public int curPlayCount;

        /// <summary>
        /// 这组是否已经满了
        /// </summary>
        [HideInInspector]
        public bool isMax
        {
            // True once the count reaches the limit. With max 2 and current 2 it is true, and a
            // max of 0 is always full.
            get { return maxPlayCount <= curPlayCount; }
        }

        /// <summary>
        /// 同类音效集合
        /// </summary>
        public List<AudioClip> mSource;
    }
}
