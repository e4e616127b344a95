/*
 * Plays and mixes game audio over four channels (BGM, BGS, SE and voice), each a pool of
 * AudioSources on its own child object, and keeps the player's volume and mute settings in a save
 * file. Start must run first: it builds the pools, starts one per-frame coroutine per pool, loads
 * the BGM loop points from Resources and then applies the saved settings through the volume and
 * mute properties. Public play, stop and delete calls pick a pool and pass a PlayData, RePlayData
 * or StopData to AudioManagement. AudioManagement chooses a slot by ID or round robin, and each
 * AudioComponent runs its own fade and loop check every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dranonor;
using Script.Addressable;
using UnityEngine;

namespace Dranonor
{
    /// <summary>
    /// Persisted audio settings, read and written through N_Save under the "audiosave" key; the
    /// mute flags default to false and the volumes to 0.7.
    /// </summary>
    [System.Serializable]
    public class AudioSave
    {
        [System.Runtime.Serialization.DataMember(Name = "masterMuteFlg")]
        public bool masterMuteFlg;
        [System.Runtime.Serialization.DataMember(Name = "bgmMuteFlg")]
        public bool bgmMuteFlg;
        [System.Runtime.Serialization.DataMember(Name = "seMuteFlg")]
        public bool seMuteFlg;
        [System.Runtime.Serialization.DataMember(Name = "voiceMuteFlg")]
        public bool voiceMuteFlg;
        [System.Runtime.Serialization.DataMember(Name = "masterVolume")]
        public float masterVolume = 0.7f;
        [System.Runtime.Serialization.DataMember(Name = "bgmVolume")]

        public float bgmVolume = 0.7f;
        [System.Runtime.Serialization.DataMember(Name = "seVolume")]
        public float seVolume = 0.7f;
        [System.Runtime.Serialization.DataMember(Name = "voiceVolume")]
        public float voiceVolume = 0.7f;
    }

    /// <summary>
    /// Singleton audio front end; the volume and mute properties write into the four pools, so none
    /// of them may be set before Start has created the pools.
    /// </summary>
    public class N_AudioManager : Singleton_MonoBehaviour<N_AudioManager>
    {
        [SerializeField]
        private int BgmSouceCnt = 10;

        [SerializeField]
        private int BgsSouceCnt = 10;
        [SerializeField]
        private int SeSouceCnt = 10;
        [SerializeField]
        private int VoiceSouceCnt = 10;
        /// <summary>
        /// Static, so the loop table loaded by the last Start is the one every AudioComponent reads
        /// in Update.
        /// </summary>
        private static LoopSetting _loopSetting;
        /// <summary>
        /// One pool per channel; the BGS pool has no volume setting of its own and follows
        /// SeVolume.
        /// </summary>
        private AudioManagement _bgmAudioManagement;
        private AudioManagement _bgsAudioManagement;
        private AudioManagement _seAudioManagement;
        private AudioManagement _voiceAudioManagement;
        private const string AudioSaveFilePath = "audiosave";
        /// <summary>
        /// The in-memory settings record, filled in Start and written back by AudioSave().
        /// </summary>
        private AudioSave _audioSave;

        [SerializeField]
        private float fstMasterVolume = 0.7f;

        [SerializeField]
        private float fstBgmVolume = 0.7f;

        [SerializeField]
        private float fstSeVolume = 0.7f;

        [SerializeField]
        private float fstVoiceVolume = 0.7f;

        //===ミュート用フラグ
        private bool _masterMuteFlg = false;
        private bool _bgmMuteFlg = false;
        private bool _seMuteFlg = false;
        private bool _voiceMuteFlg = false;


        //===アドレサブル開放系変数
        public Dictionary<string, AudioClip> AddressableAudioKeep = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Release actions for clips that Play loaded through Addressables, collected next to the
        /// clip cache AddressableAudioKeep, which is keyed by the full "Audio/..." path; both are
        /// emptied together in AddressableRelease.
        /// </summary>
        public List<Action> AddressableReleaseActions = new List<Action>();

        /// <summary>
        /// Runs every pending release action and then starts a new list, so each action runs at
        /// most once. The released clips leave AddressableAudioKeep, so a later play loads them again.
        /// </summary>
        public void AddressableRelease()
        {
            foreach (var action in AddressableReleaseActions) action?.Invoke();
            AddressableAudioKeep.Clear();

            AddressableReleaseActions = new List<Action>();
        }

        //==========================================

        private float _masterVolume = 0.7f;
        /// <summary>
        /// Starting values only; Start overwrites all four from the saved or default record.
        /// </summary>
        private float _bgmVolume = 1f;
        private float _seVolume = 1f;
        private float _voiceVolume = 1f;

        /// <summary>
        /// Master level multiplies every channel; setting it re-runs the three channel setters so
        /// each pool gets the new product. With master 0.8, BGM 0.5 and SE 1, the BGM pool gets 0.4
        /// and the SE and BGS pools 0.8.
        /// </summary>
        public float MasterVolume
        {
            get { return _masterVolume; }
            set
            {
                _masterVolume = value;
                BGMVolume = _bgmVolume;
                SeVolume = _seVolume;
                VoiceVolume = _voiceVolume;
                // Clamping happens after the channels were applied: a value of 1.3 is first pushed
                // out as 1.3, then the recursive set to 1 pushes the channels out again, so they
                // end at the clamped value.
                if (MasterVolume > 1) MasterVolume = 1;

                if (MasterVolume < 0) MasterVolume = 0;
            }
        }

        /// <summary>
        /// Muting keeps the stored channel levels; re-running the setters sends 0 to every pool
        /// while muted and the old products once unmuted.
        /// </summary>
        public bool MasterMute
        {
            get { return _masterMuteFlg; }
            set
            {
                _masterMuteFlg = value;

                BGMVolume = _bgmVolume;
                SeVolume = _seVolume;
                VoiceVolume = _voiceVolume;
            }
        }

        /// <summary>
        /// Stores the BGM level and pushes master times BGM to the BGM pool, which hands it to
        /// every source in that pool.
        /// </summary>
        public float BGMVolume
        {
            get { return _bgmVolume; }
            set
            {
                _bgmVolume = value;

                // Either mute flag silences the pool; the stored level is kept so unmuting
                // restores it, and the clamping below runs only on this unmuted path.
                if (_masterMuteFlg || _bgmMuteFlg)
                {
                    _bgmAudioManagement.volume = 0;
                    return;
                }

                _bgmAudioManagement.volume = _masterVolume * _bgmVolume;

                // A value of 1.2 first pushes master × 1.2, then the recursive set to 1 pushes
                // master × 1.
                if (BGMVolume > 1) BGMVolume = 1;

                if (BGMVolume < 0) BGMVolume = 0;
            }
        }

        public bool BGMMute
        {
            get { return _bgmMuteFlg; }
            set
            {
                _bgmMuteFlg = value;

                BGMVolume = _bgmVolume;
            }
        }

        /// <summary>
        /// One SE level drives both the SE and the BGS pools, so ambient loops follow the
        /// sound-effect setting and the SE mute.
        /// </summary>
        public float SeVolume
        {
            get { return _seVolume; }
            set
            {
                _seVolume = value;
                if (_masterMuteFlg || _seMuteFlg)
                {
                    _bgsAudioManagement.volume = 0;
                    _seAudioManagement.volume = 0;
                    return;
                }

                _bgsAudioManagement.volume = _masterVolume * _seVolume;
                _seAudioManagement.volume = _masterVolume * _seVolume;
                if (SeVolume > 1) SeVolume = 1;

                if (SeVolume < 0) SeVolume = 0;
            }
        }

        public bool SeMute
        {
            get { return _seMuteFlg; }
            set
            {
                _seMuteFlg = value;

                SeVolume = _seVolume;
            }
        }

        /// <summary>
        /// Same scheme as BGMVolume for the voice pool: master times voice, or 0 while master or
        /// voice is muted.
        /// </summary>
        public float VoiceVolume
        {
            get { return _voiceVolume; }
            set
            {
                _voiceVolume = value;
                if (_masterMuteFlg || _voiceMuteFlg)
                {
                    _voiceAudioManagement.volume = 0;
                    return;
                }

                _voiceAudioManagement.volume = _masterVolume * _voiceVolume;
                if (VoiceVolume > 1) VoiceVolume = 1;

                if (VoiceVolume < 0) VoiceVolume = 0;
            }
        }

        public bool VoiceMute
        {
            get { return _voiceMuteFlg; }
            set
            {
                _voiceMuteFlg = value;

                VoiceVolume = _voiceVolume;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // The pools must exist before any volume or mute property is touched below, since
            // their setters write into them.
            _bgmAudioManagement = new AudioManagement(new GameObject("BgmManager"), BgmSouceCnt);
            _bgsAudioManagement = new AudioManagement(new GameObject("BgsManager"), BgsSouceCnt);
            _seAudioManagement = new AudioManagement(new GameObject("SeManager"), SeSouceCnt);
            _voiceAudioManagement = new AudioManagement(new GameObject("VoiceManager"), VoiceSouceCnt);


            _bgmAudioManagement.SetParent(transform);
            _bgsAudioManagement.SetParent(transform);
            _seAudioManagement.SetParent(transform);
            _voiceAudioManagement.SetParent(transform);


            // Each pool's ColUpdate runs as a coroutine on this MonoBehaviour and drives fades,
            // loop points and the one-frame SE flag every frame.
            StartCoroutine(_bgmAudioManagement.ColUpdate());
            StartCoroutine(_bgsAudioManagement.ColUpdate());
            StartCoroutine(_seAudioManagement.ColUpdate());
            StartCoroutine(_voiceAudioManagement.ColUpdate());

            //=====BGMループ関係
            TextAsset jsonFile = Resources.Load<TextAsset>("Audio/Bgm/LoopSetting");
            string jsonData = "";
            if (jsonFile != null)
            {
                jsonData = jsonFile.text;
            }

            // Parsed from a TextAsset in Resources; AudioComponent.Update skips the loop check
            // while _loopSetting is null.
            _loopSetting = JsonUtility.FromJson<LoopSetting>(jsonData);
            //=====

            //===データがない場合は初回データで生成
            _audioSave = N_Save.LoadData<AudioSave>(AudioSaveFilePath ,true);
            // With no record loaded, a default one is built from the inspector startup volumes and
            // written straight away, so later loads find it.
            if (_audioSave == null)
            {
                _audioSave = new AudioSave();

                _audioSave.masterVolume = fstMasterVolume;
                _audioSave.bgmVolume = fstBgmVolume;
                _audioSave.seVolume = fstSeVolume;
                _audioSave.voiceVolume = fstVoiceVolume;
                N_Save.SaveData(AudioSaveFilePath, _audioSave,true);
            }

            //===音量調節
            MasterMute = _audioSave.masterMuteFlg;
            BGMMute = _audioSave.bgmMuteFlg;
            SeMute = _audioSave.seMuteFlg;
            VoiceMute = _audioSave.voiceMuteFlg;

            // Volumes come after the mute flags, so each volume setter already sees the loaded
            // flags and sends 0 to muted pools.
            MasterVolume = _audioSave.masterVolume;
            BGMVolume = _audioSave.bgmVolume;
            SeVolume = _audioSave.seVolume;
            VoiceVolume = _audioSave.voiceVolume;
            //=====
        }

        /// <summary>
        /// Uses Stop rather than Del, so IDs stay on their slots and later plays with the same ID
        /// reuse them; with a nonzero fade the clips are kept for RePlay.
        /// </summary>
        public void AllAudioStop(float fadeOutTime = 0f)
        {
            Instance.StopBGM(fadeOutTime);
            Instance.StopSE(fadeOutTime);
            Instance.StopBGS(fadeOutTime);
            Instance.StopVoice(fadeOutTime);
        }

        //===音量関連
        public void AudioSave()
        {
            // Copies the live property values, not the pools' effective levels, so a muted channel
            // still saves its chosen level.
            _audioSave.masterVolume = MasterVolume;
            _audioSave.bgmVolume = BGMVolume;
            _audioSave.seVolume = SeVolume;
            _audioSave.voiceVolume = VoiceVolume;
            _audioSave.masterMuteFlg = MasterMute;
            _audioSave.bgmMuteFlg = BGMMute;
            _audioSave.seMuteFlg = SeMute;
            _audioSave.voiceMuteFlg = VoiceMute;

            N_Save.SaveData(AudioSaveFilePath, _audioSave,true);
        }
        //=================

        public class BgmData
        {
            /// <summary>
            /// Defaults give an immediate, looping BGM from the start at personal volume 1.
            /// </summary>
            public float Volume = 1;
            public float FadeInTime = 0;
            public bool LoopFlg = true;
            public float StartTime = 0;
        }

        //============================================================================================================================================================
        //BGM操作

        /// <summary>
        /// BGM：鳴っていたら止めて、鳴らす。
        /// </summary>
        public void PlayBGM(string path,BgmData bgmData = null)
        {
            if (bgmData == null) bgmData = new BgmData();

            // Releases every BGM-pool slot, including the ME one, fading them out over the new
            // track's fade-in time, so a nonzero FadeInTime becomes a crossfade. Freed IDs make
            // the new "bgm" play take a different slot instead of cutting the fading one.
            _bgmAudioManagement.Del(new AudioManagement.StopData() { fadeOutTime = bgmData.FadeInTime });

            // Loads the clip under "Audio/" and plays it with ID "bgm", so SaveBGM and RePlayBGM
            // can find this slot later.
            _bgmAudioManagement.Play("Audio/" + path,
                new AudioManagement.PlayData()
                {
                    FadeInTime = bgmData.FadeInTime,
                    MyVolume = bgmData.Volume,
                    LoopFlg = bgmData.LoopFlg,
                    StartTime = bgmData.StartTime,
                    ID = "bgm"
                });
        }

        public void PlayBGMAudioClip(AudioClip audioClip, BgmData bgmData = null)
        {
            if (bgmData == null) bgmData = new BgmData();

            _bgmAudioManagement.Del(new AudioManagement.StopData() { fadeOutTime = bgmData.FadeInTime });

            _bgmAudioManagement.PlayAudioClip(audioClip,
                new AudioManagement.PlayData()
                {
                    FadeInTime = bgmData.FadeInTime,
                    MyVolume = bgmData.Volume,
                    LoopFlg = bgmData.LoopFlg,
                    StartTime = bgmData.StartTime,
                    ID = "bgm"
                });
        }

        /// <summary>
        /// Restarts the sources still tagged "bgm" that are not fading. RePlayData's personal
        /// volume defaults to 1, so a volume given to PlayBGM is replaced. After StopBGM with a
        /// fade the clip is kept and can be restarted once the fade has ended; after StopBGM(0) the
        /// clip is gone and nothing sounds; after DelBGM no source holds "bgm".
        /// </summary>
        public void RePlayBGM(float fadeInTime = 0)
        {
            _bgmAudioManagement.RePlay(new AudioManagement.RePlayData() { FadeInTime = fadeInTime, ID = "bgm" });
        }

        /// <summary>
        /// Snapshots the lowest-indexed "bgm" source (clip, position, loop flag and the personal
        /// volume it was played with) into a single slot that the next SaveBGM overwrites.
        /// </summary>
        public void SaveBGM()
        {
            _bgmAudioManagement.SaveAudio("bgm");
        }

        /// <summary>
        /// Plays the snapshot once and discards it. Because the snapshot carries ID "bgm", a track
        /// started by PlayBGM in between is overwritten in its own slot and the saved clip resumes
        /// from the saved position.
        /// </summary>
        public void RePlaySaveBGM(float fadeInTime = 0)
        {
            _bgmAudioManagement.PlaySaveAudio(fadeInTime);
        }
        //=====


        public void PlayME(string path, float myVolume = 1, bool loopFlg = true, float startTime = 0f)
        {
            // Plays in the BGM pool under ID "me" without clearing the BGM, so both sound
            // together; repeated calls reuse the "me" slot, and the default loops with no fade.
            _bgmAudioManagement.Play("Audio/" + path,
                new AudioManagement.PlayData() { MyVolume = myVolume, ID = "me", LoopFlg = loopFlg, StartTime = startTime });
        }

        /// <summary>
        /// Seeks every BGM-pool source tagged "me"; a source with no clip is just set to that
        /// position.
        /// </summary>
        public void SetTimeME(float time)
        {
            _bgmAudioManagement.SetTime("me", time);
        }


        /// <summary>
        /// Stops every BGM-pool source, ME included, but keeps their IDs.
        /// </summary>
        public void StopBGM(float fadeOutTime = 0)
        {
            _bgmAudioManagement.Stop(new AudioManagement.StopData() { fadeOutTime = fadeOutTime });
        }

        /// <summary>
        /// Like StopBGM but also clears every ID in the pool, so the next "bgm" or "me" play takes
        /// a fresh slot.
        /// </summary>
        public void DelBGM(float fadeOutTime = 0)
        {
            _bgmAudioManagement.Del(new AudioManagement.StopData() { fadeOutTime = fadeOutTime });
        }

        //============================================================================================================================================================
        //SE操作

        /// <summary>
        /// 再生中でなくても指定したSEを再生してくれる
        /// 同じ再生音量で設定する必要がある
        /// </summary>
        /// <param name="path"></param>
        public void PlaySE(string path, float myVolume = 1f)
        {
            // After PlaySE_FlameOnly, normal SE requests are dropped until the SE pool's ColUpdate
            // clears the flag on its next resume.
            if (_seAudioManagement.OnlyPlayFlg) return;

            // Plays without an ID, so slots are reused round robin: with SeSouceCnt 10, the
            // eleventh PlaySE lands on the first one's slot and cuts it off if it is still
            // sounding.
            _seAudioManagement.Play("Audio/" + path,
                new AudioManagement.PlayData() { MyVolume = myVolume });
        }
        public void PlaySEAudioClip(AudioClip audioClip, float myVolume = 1f)
        {
            if (_seAudioManagement.OnlyPlayFlg) return;

            _seAudioManagement.PlayAudioClip(audioClip,
                new AudioManagement.PlayData() { MyVolume = myVolume });
        }

        /// <summary>
        /// 指定音量での再生（再生中でない場合、再生できるAudioがない場合は再生されない。）
        /// </summary>
        public void RePlaySE(float myVolume = 1)
        {
            if (_seAudioManagement.OnlyPlayFlg) return;

            _seAudioManagement.RePlay(new AudioManagement.RePlayData() { MyVolume = myVolume });
        }

        /// <summary>
        /// Sets the one-frame flag before playing, so PlayAudioClip stops the other SE sources
        /// whose position reads 0 and later PlaySE calls in the same frame are ignored; this call
        /// itself ignores the flag.
        /// </summary>
        public void PlaySE_FlameOnly(string path, float myVolume = 1)
        {
            _seAudioManagement.OnlyPlayFlg = true;
            _seAudioManagement.Play("Audio/" + path,
                new AudioManagement.PlayData() { MyVolume = myVolume });
        }

        public void StopSE(float fadeOutTime = 0)
        {
            _seAudioManagement.Stop(new AudioManagement.StopData() { fadeOutTime = fadeOutTime });
        }

        public void DelSE(float fadeOutTime = 0)
        {
            _seAudioManagement.Del(new AudioManagement.StopData() { fadeOutTime = fadeOutTime });
        }

        //====================================================

        //=====BGS

        public void PlayBGS(string path, float myVolume = 1, float fadeInTime = 0)
        {
            // Looping ambient sound under ID "bgs"; a second call replaces the clip in the same
            // slot, fading in from 0 when fadeInTime is nonzero.
            _bgsAudioManagement.Play("Audio/" + path,
                new AudioManagement.PlayData()
                {
                    MyVolume = myVolume,
                    FadeInTime = fadeInTime,
                    LoopFlg = true,
                    ID = "bgs"
                });
        }
        public void PlayBGSAudioClip(AudioClip audioClip, float myVolume = 1, float fadeInTime = 0)
        {
            _bgsAudioManagement.PlayAudioClip(audioClip,
                new AudioManagement.PlayData()
                {
                    MyVolume = myVolume,
                    FadeInTime = fadeInTime,
                    LoopFlg = true,
                    ID = "bgs"
                });
        }

        /// <summary>
        /// Same as PlayBGS but under a caller-chosen ID, so several ambient loops can run at once,
        /// each replaced only by a play with its own ID.
        /// </summary>
        public void PlayBGS(string path, string id, float myVolume = 1, float fadeInTime = 0)
        {
            _bgsAudioManagement.Play("Audio/" + path,
                new AudioManagement.PlayData()
                {
                    ID = id,
                    MyVolume = myVolume,
                    FadeInTime = fadeInTime,
                    LoopFlg = true
                });
        }

        /// <summary>
        /// Restarts the "bgs" sources that are not fading, with the given personal volume.
        /// </summary>
        public void RePlayBGS(float myVolume = 1, float fadeInTime = 0)
        {
            _bgsAudioManagement.RePlay(new AudioManagement.RePlayData()
            {
                MyVolume = myVolume,
                FadeInTime = fadeInTime,
                ID = "bgs"
            });
        }

        public void RePlayBGS(string id, float myVolume = 1, float fadeInTime = 0)
        {
            _bgsAudioManagement.RePlay(new AudioManagement.RePlayData()
            {
                MyVolume = myVolume,
                FadeInTime = fadeInTime,
                ID = id
            });
        }

        /// <summary>
        /// Only the default "bgs" slot is stopped; loops started under other IDs keep playing.
        /// </summary>
        public void StopBGS(float fadeOutTime = 0)
        {
            _bgsAudioManagement.Stop(new AudioManagement.StopData() { fadeOutTime = fadeOutTime, ID = "bgs" });
        }

        public void StopBGS(string id, float fadeOutTime = 0)
        {
            _bgsAudioManagement.Stop(new AudioManagement.StopData() { ID =  id, fadeOutTime = fadeOutTime});
        }

        /// <summary>
        /// Without an ID this releases every BGS slot, custom IDs included, unlike StopBGS().
        /// </summary>
        public void DelBGS(float fadeOutTime = 0)
        {
            _bgsAudioManagement.Del(new AudioManagement.StopData() { fadeOutTime = fadeOutTime });
        }
        public void DelBGS(string id,float fadeOutTime = 0)
        {
            _bgsAudioManagement.Del(new AudioManagement.StopData() { ID = id , fadeOutTime = fadeOutTime });
        }
        //=======

        //=====Voice 

        public void PlayVoice(string path,float myVolume = 1,float fadeInTime = 0)
        {
            // No ID and no loop: voice lines share slots round robin, like SE, and do not cut each
            // other off until the pool wraps.
            _voiceAudioManagement.Play("Audio/" + path, new AudioManagement.PlayData()
            {
                MyVolume = myVolume, FadeInTime = fadeInTime });
        }

        /// <summary>
        /// With an ID, a new line replaces the one still playing under that ID in the same slot.
        /// </summary>
        public void PlayVoice(string path,string id , float myVolume = 1, float fadeInTime = 0)
        {
            _voiceAudioManagement.Play("Audio/" + path, new AudioManagement.PlayData()
            {
                ID = id,
                MyVolume = myVolume, FadeInTime = fadeInTime
            });
        }

        public void PlayVoice(string path, string id, bool loopFlg , float myVolume = 1, float fadeInTime = 0)
        {
            _voiceAudioManagement.Play("Audio/" + path, new AudioManagement.PlayData()
            {
                ID = id,
                LoopFlg = loopFlg, MyVolume = myVolume, FadeInTime = fadeInTime
            });
        }

        /// <summary>
        /// Stops every voice source but keeps IDs; StopVoice(id) narrows this to one ID.
        /// </summary>
        public void StopVoice(float fadeOutTime = 0)
        {
            _voiceAudioManagement.Stop(new AudioManagement.StopData() { fadeOutTime = fadeOutTime });
        }

        public void StopVoice(string id ,float fadeOutTime = 0)
        {
            _voiceAudioManagement.Stop(new AudioManagement.StopData() { ID = id, fadeOutTime = fadeOutTime });
        }

        //=====

        //=============一部クラス


        public class AudioManagement
        {
            /// <summary>
            /// Round-robin index of the next slot to try; it always stays in 0..count-1 and
            /// advances after every play, even when the ID match picked another slot.
            /// </summary>
            private int _counter = 0;

            private float _volume = 0.7f;
            /// <summary>
            /// Pool level, already multiplied by master; setting it reaches every source, whose
            /// output becomes its personal volume times this unless it is fading.
            /// </summary>
            public float volume
            {
                get { return _volume; }
                set
                {
                    _volume = value;

                    foreach (var setting in _audioComponents)
                    {
                        setting.volume = _volume;
                    }
                }
            }

            private List<AudioComponent> _audioComponents;

            public GameObject gameObject { get; }

            /// <summary>
            /// All sources of a pool are components on the one GameObject passed in, so parenting
            /// it moves them together.
            /// </summary>
            public AudioManagement(GameObject gameObject, int sourceCount)
            {
                this.gameObject = gameObject;

                _audioComponents = new List<AudioComponent>();

                for (var i = 0; i < sourceCount; i++)
                {
                    var setting = new AudioComponent(gameObject.AddComponent<AudioSource>());
                    _audioComponents.Add(setting);
                }
            }

            public void SetParent(Transform transform)
            {
                gameObject.transform.SetParent(transform);
            }

            /// <summary>
            /// Moves the sources holding id to time seconds.
            /// </summary>
            public void SetTime(string id, float time)
            {
                // An empty id matches every source that holds no ID.
                foreach (var setting in _audioComponents.Where(x => x.ID == id))
                {
                    setting.audioSource.time = time;
                }
            }

            /// <summary>
            /// 複数鳴っててもいい、鳴らそ
            /// </summary>

            public bool OnlyPlayFlg;
            /// <summary>
            /// Looks in Resources first, then the Addressables cache, then Addressables itself. The
            /// cache and the addressable key use the same full path string the caller built, so a
            /// clip loaded once plays synchronously until AddressableRelease clears the cache.
            /// </summary>
            public void Play(string resourcesPath, PlayData playData )
            {
                AudioClip audioClip = Resources.Load(resourcesPath, typeof(AudioClip)) as AudioClip;
                if (audioClip == null)
                {
                    if (Instance.AddressableAudioKeep.ContainsKey(resourcesPath))
                    {
                        PlayAudioClip(Instance.AddressableAudioKeep[resourcesPath] , playData);
                    }
                    else
                    {
                        if (AddressableAsset.Exist(resourcesPath))
                        {
                            // Asynchronous: the clip plays when loading completes, possibly frames
                            // later, with the PlayData captured now; on success the clip is cached
                            // and its release action queued.
                            AddressableAsset<AudioClip>.LoadAsync(resourcesPath,
                                (result, data) =>
                                {
                                    PlayAudioClip(result, playData);
                                    Instance.AddressableAudioKeep[resourcesPath] = result;
                                    Instance.AddressableReleaseActions.Add(data.releaseAction);
                                },
                                () =>
                                {
                                    Debug.Log("AudioPlay：再生失敗:" + resourcesPath);
                                }
                                );
                        }
                        else
                        {
                            Debug.Log("該当ファイルが存在しません：再生失敗:" + resourcesPath);
                        }
                    }
                }
                else
                {
                    PlayAudioClip(audioClip, playData);
                }
            }

            public void PlayAudioClip(AudioClip audioClip,PlayData playData )
            {
                // While the one-frame flag is set, every other source whose position reads exactly
                // 0 is stopped; the slot at the counter is spared.
                if (OnlyPlayFlg)
                {
                    for (int i = 0; i < _audioComponents.Count; i++)
                    {
                        if (i != _counter)
                        {
                            if (_audioComponents[i].audioSource.time == 0f)
                            {
                                _audioComponents[i].audioSource.Stop();
                            }
                        }
                    }
                }


                // Round-robin search for a slot without an ID. Sources that hold an ID (BGM, BGS,
                // named voices) are not picked as free slots while an ID-less one is left, although
                // ID-less SE may overwrite each other. After one round the counter's slot is taken.
                for (int i = 0; i < _audioComponents.Count && _audioComponents[_counter].ID != ""; i++)
                {
                    _counter++;

                    if (_audioComponents.Count <= _counter) _counter = 0;
                }

                // The round-robin slot is the fallback; a play with an ID overrides it below with
                // the first slot already holding that ID, so a named sound always replaces itself.
                var num = _counter;

                //=====存在してるかどうか
                if (playData.ID != "")
                {
                    //音声調べる
                    for (int i = 0; i < _audioComponents.Count; i++)
                    {
                        //見つかったらIndex書き換え
                        if (_audioComponents[i].ID == playData.ID)
                        {
                            num = i;
                            break;
                        }
                    }
                }

                // The loop has no break, so when several slots hold the same clip the
                // highest-indexed one wins; this overrides the ID choice above.
                if (playData.OneSePlayFlg)
                {
                    //音声調べる
                    for (int i = 0; i < _audioComponents.Count; i++)
                    {
                        //見つかったらIndex書き換え
                        if (_audioComponents[i].audioSource.clip == audioClip)
                        {
                            num = i;
                        }
                    }
                }

                // Clears any fade left on the reused slot, so a slot that was fading out is taken
                // over and plays at full level.
                _audioComponents[num].FadeReset();
                if (playData.FadeInTime != 0)
                {
                    _audioComponents[num].FadeIn(playData.FadeInTime);
                }
                else
                {
                    // The myVolume assignment below rewrites this as personal times channel volume
                    // when no fade is running; during a fade-in Update recomputes it every frame.
                    _audioComponents[num].audioSource.volume = _volume;
                }

                _audioComponents[num].PlayData = playData;

                _audioComponents[num].ID = playData.ID;
                _audioComponents[num].TimeScaleFlg = playData.TimeScaleFlg;
                _audioComponents[num].audioSource.clip = audioClip;
                // Set after FadeIn on purpose: the fade reads the personal volume every frame, so
                // it ramps to the value stored here.
                _audioComponents[num].myVolume = playData.MyVolume;
                _audioComponents[num].audioSource.loop = playData.LoopFlg;
                _audioComponents[num].audioSource.time = playData.StartTime;
                _audioComponents[num].audioSource.Play();


                // Advancing from the counter, not from num, keeps round robin moving even when an
                // ID or clip match chose the slot.
                _counter++;

                if (_audioComponents.Count <= _counter) _counter = 0;
            }

            /// <summary>
            /// Per-play settings; the defaults mean no ID (round-robin slot), no loop, no fade,
            /// start at 0.
            /// </summary>
            public class PlayData
            {
                public float MyVolume = 1f;
                public string ID = "";
                public bool LoopFlg = false;
                public float FadeInTime = 0;
                public bool TimeScaleFlg = false;
                public float StartTime = 0;

                //===追加
                public bool OneSePlayFlg = false;

            }
            public class RePlayData
            {
                public float MyVolume = 1f;
                public string ID = "";
                public float FadeInTime = 0;
            }

            /// <summary>
            /// An empty ID restarts every source in the pool. Fading sources are skipped so a
            /// running fade is not cut; each restarted source gets the given personal volume.
            /// </summary>
            public void RePlay(RePlayData rePlayData)
            {
                foreach (var setting in _audioComponents)
                {
                    bool otherId = false;
                    if (rePlayData.ID != "")
                    {
                        otherId = setting.ID != rePlayData.ID;
                    }

                    if (!otherId)
                    {
                        if (!setting.IsFadeIn && !setting.IsFadeOut)
                        {

                            setting.FadeReset();
                            if(rePlayData.FadeInTime != 0f)
                            {
                                setting.FadeIn(rePlayData.FadeInTime);
                            }
                            else
                            {
                                setting.audioSource.volume = _volume;
                            }
                            setting.myVolume = rePlayData.MyVolume;
                            setting.audioSource.Play();
                        }
                    }
                }
            }

            private SaveAudioData _saveAudioData;

            /// <summary>
            /// An empty ID is refused; otherwise the first source with that ID is captured,
            /// replacing any earlier snapshot.
            /// </summary>
            public void SaveAudio(string id)
            {
                if (id == "") return;

                var audioComponent = _audioComponents.FirstOrDefault(x => x.ID == id);

                if (audioComponent != null)
                {
                    _saveAudioData = new SaveAudioData(audioComponent);
                }
                else
                {
                    Debug.LogError("SaveAudioできるIDのAudioが存在しませんでした。");
                }
            }

            /// <summary>
            /// Plays the saved clip with the saved ID, loop flag, position and personal volume,
            /// only the fade time coming from the caller.
            /// </summary>
            public void PlaySaveAudio(float fadeInTime = 0)
            {
                if (_saveAudioData == null)
                {
                    Debug.LogError("SaveAudioData が NULLです。※再生失敗");
                    return;
                }

                var playData = _saveAudioData.PlayData;
                playData.FadeInTime = fadeInTime;

                PlayAudioClip(_saveAudioData.Clip, playData);

                // Dropped after one use, so a second call without a new SaveAudio only logs an
                // error.
                _saveAudioData = null;
            }

            public class SaveAudioData
            {
                private string _id;
                private float _volume;
                private float _pitch;
                private float _time;
                private bool _loop;
                private AudioClip _clip;

                /// <summary>
                /// Personal volume is taken from the PlayData stored at play time, so a later
                /// RePlay volume change is not captured.
                /// </summary>
                public SaveAudioData(AudioComponent audioComponent)
                {
                    _id = audioComponent.ID;
                    _volume = audioComponent.PlayData.MyVolume;
                    _pitch = audioComponent.audioSource.pitch;
                    _time = audioComponent.audioSource.time;
                    _loop = audioComponent.audioSource.loop;
                    _clip = audioComponent.audioSource.clip;
                }

                public PlayData PlayData
                {
                    get
                    {
                        var playData = new PlayData()
                        {
                            MyVolume = _volume,
                            LoopFlg = _loop,
                            StartTime = _time,
                            ID = _id
                        };
                        return playData;
                    }
                }

                public AudioClip Clip
                {
                    get { return _clip; }
                }
            }

            /// <summary>
            /// 気を付けて～～
            /// </summary>
            public class StopData
            {
                public string ID = "";
                public float fadeOutTime = 0;
            }

            /// <summary>
            /// An empty ID matches every source. Stop keeps IDs, so the next play with the same ID
            /// reuses the slot.
            /// </summary>
            public void Stop(StopData stopData)
            {
                foreach (var setting in _audioComponents)
                {
                    bool otherId = false;
                    if (stopData.ID != "")
                    {
                        otherId = setting.ID != stopData.ID;
                    }

                    if (!otherId)
                    {
                        if (stopData.fadeOutTime != 0)
                        {
                            // IsDelFlg false keeps the clip after the fade ends, so RePlay can
                            // start it again.
                            setting.IsDelFlg = false;
                            setting.FadeOut(stopData.fadeOutTime);
                        }
                        else
                        {
                            // An immediate stop drops the clip, so a later RePlay on this source
                            // has nothing to play.
                            setting.audioSource.Stop();
                            setting.audioSource.clip = null;
                        }
                    }
                }
            }

            /// <summary>
            /// Same matching as Stop, but it also frees the slot's ID and drops the clip when done.
            /// </summary>
            public void Del(StopData delData)
            {
                foreach (var setting in _audioComponents)
                {
                    bool otherId = false;
                    if (delData.ID != "")
                    {
                        otherId = setting.ID != delData.ID;
                    }

                    if (!otherId)
                    {
                        // The ID is freed at once, so a new play with it takes another slot
                        // while this one fades out.
                        setting.ID = "";
                        //停止時フラグをオンに
                        if (delData.fadeOutTime != 0)
                        {
                            setting.IsDelFlg = true;
                            setting.FadeOut(delData.fadeOutTime);
                        }
                        else
                        {
                            setting.audioSource.Stop();
                            setting.audioSource.clip = null;
                        }
                    }
                }
            }


            /// <summary>
            /// Wraps one AudioSource with its ID, personal volume, stored channel volume and fade
            /// state; its output is personal volume times channel volume outside fades.
            /// </summary>
            public class AudioComponent
            {
                public bool TimeScaleFlg = false;

                /// <summary>
                /// Chosen by the last Stop or Del: true clears the clip when the fade-out ends,
                /// false keeps it.
                /// </summary>
                public bool IsDelFlg = false;

                private float _myVolume = 1;
                public float myVolume
                {
                    set
                    {
                        _myVolume = value;
                        volume = _volume;
                    }
                }
                private float _volume = 0.7f;
                public float volume
                {
                    set
                    {
                        _volume = value;

                        // The output written is personal volume times channel volume. For example,
                        // a personal volume of 0.5 and a channel volume of 0.6 give 0.3. A running
                        // fade keeps the output until it ends.
                        if (!_isFadeIn && !_isFadeOut)
                        {
                            audioSource.volume = _myVolume * _volume;
                        }
                    }
                }

                public string ID = "";
                public AudioSource audioSource;


                //フェードアウトフラグ
                private bool _isFadeOut = false;
                private float _fadeOutStartVolume = 0;

                //フェードインフラグ
                private bool _isFadeIn = false;

                //====FadeTime
                private double _fadeTime;
                private double _fadeDeltaTime;

                //================
                public PlayData PlayData;
                //================

                public AudioComponent(AudioSource audioSource)
                {
                    this.audioSource = audioSource;
                }

                /// <summary>
                /// Called once per frame by ColUpdate: advances a fade by Time.deltaTime, then
                /// applies the clip's loop point if the table has one.
                /// </summary>
                public void Update()
                {
                    //フェードイン
                    if (_isFadeIn)
                    {
                        _fadeDeltaTime += Time.deltaTime;
                        // The fade-in ramps linearly to personal volume times channel output. For
                        // example, 0.5 s into a 2 s fade with personal 0.5 and output 0.4 gives
                        // 0.25 × 0.5 × 0.4 = 0.05.
                        audioSource.volume = (float)Math.Min(_fadeDeltaTime / _fadeTime, 1) * _myVolume * _volume;
                        if (_fadeDeltaTime >= _fadeTime)
                        {
                            _fadeDeltaTime = _fadeTime;
                            _isFadeIn = false;
                        }
                    }

                    //フェードアウト
                    if (_isFadeOut)
                    {
                        _fadeDeltaTime += Time.deltaTime;
                        // Linear drop from the level at FadeOut time. Starting at 0.4 with a 1 s
                        // fade, 0.25 s in gives 0.4 − 0.25 × 0.4 = 0.3; at the end the source
                        // stops and the level is not restored until the next play or replay sets
                        // it.
                        audioSource.volume =
                            _fadeOutStartVolume - (float)(_fadeDeltaTime / _fadeTime) * _fadeOutStartVolume;
                        if (_fadeDeltaTime >= _fadeTime)
                        {
                            _fadeDeltaTime = _fadeTime;
                            _isFadeOut = false;
                            //===
                            audioSource.Stop();
                            if (IsDelFlg)
                            {
                                audioSource.clip = null;
                            }
                        }
                    }

                    // Runs for every pool, but only clips whose name matches a BGMLoop entry are
                    // moved.
                    if (_loopSetting != null)
                    {
                        _loopSetting.AudioLoopSetting(audioSource);
                    }
                }

                //フェードインはこちら
                public void FadeIn(double fadeTime)
                {
                    // Starts from silence; Stop, Del, PlayAudioClip and RePlay fade only with a
                    // nonzero time, so the division in Update never has a zero divisor from them.
                    audioSource.volume = 0;
                    _isFadeOut = false;
                    _isFadeIn = true;
                    _fadeTime = fadeTime;
                    _fadeDeltaTime = 0;
                }

                //フェードアウトはこちら
                public void FadeOut(double fadeTime)
                {
                    //再生中でないときは何もしない
                    if (audioSource.clip == null) return;

                    // Reached only with a clip set; a fade-in in progress is cancelled and the
                    // fade-out starts from the current output level.
                    _isFadeOut = true;
                    _isFadeIn = false;
                    _fadeTime = fadeTime;
                    _fadeDeltaTime = 0;
                    _fadeOutStartVolume = audioSource.volume;
                }



                public bool IsFadeOut
                {
                    get => _isFadeOut;
                }

                public bool IsFadeIn
                {
                    get => _isFadeIn;
                }

                /// <summary>
                /// Clearing both flags lets the volume setter write the output again; the current
                /// level is kept as the fade-out start.
                /// </summary>
                public void FadeReset()
                {
                    _isFadeIn = false;
                    _isFadeOut = false;
                    _fadeTime = 0;
                    _fadeDeltaTime = 0;
                    _fadeOutStartVolume = audioSource.volume;
                }

                public bool isFinished
                {
                    // True whenever the source is stopped at position 0, including a source that
                    // never played.
                    get { return audioSource.time == 0f && !audioSource.isPlaying; }
                }
            }

            /// <summary>
            /// Never ends on its own; it runs as long as the coroutine host keeps it running.
            /// </summary>
            public IEnumerator ColUpdate()
            {
                while (true)
                {
                    foreach (var setting in _audioComponents)
                    {
                        setting.Update();
                    }

                    yield return null;

                    // Cleared after the yield, so a flag set during a frame lasts until this
                    // coroutine next resumes.
                    OnlyPlayFlg = false;
                }
            }
        }
        //=============


        //=====BGMループ系


        [System.Serializable]
        public class LoopSetting
        {
            /// <summary>
            /// Loop points keyed by clip name, filled from the JSON file by JsonUtility.
            /// </summary>
            public List<BGMLoop> bgmLoops = new List<BGMLoop>();

            public void AudioLoopSetting(AudioSource audioSource)
            {
                foreach (var bgmLoop in bgmLoops)
                {
                    if (audioSource.clip != null && bgmLoop.name == audioSource.clip.name)
                    {
                        if (audioSource.loop)
                        {
                            // Checked once per frame, so the jump can overshoot by one frame: with
                            // loopStartTime 12.5 and loopEndTime 96, a looping source seen at
                            // 96.01 is moved back to 12.5. Non-looping sources play past the end
                            // point.
                            if (audioSource.time >= bgmLoop.loopEndTime)
                            {
                                audioSource.time = bgmLoop.loopStartTime;
                            }
                        }
                    }
                }
            }
        }

        [System.Serializable]
        public class BGMLoop
        {
            /// <summary>
            /// name must equal the AudioClip's name; the times are in seconds of playback.
            /// </summary>
            public string name;
            public float loopStartTime;
            public float loopEndTime;
        }
    }
}
