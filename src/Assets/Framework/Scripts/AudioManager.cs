/*
 * Keeps one persistent audio hub that plays sound effects, ambience and background music by clip
 * name. Awake makes the first instance the singleton that survives scene loads, destroys any later
 * copy and indexes the music clips by name. Start builds a child AudioSource for each configured
 * Sound, registers it in audioDict under its clip name and collects the Outdoor ones for
 * indoor/outdoor fading. Music runs on the single musicSource, with clips looked up in musicDict.
 * Every fade is a coroutine that steps once per frame by Time.deltaTime, and running fades are
 * kept (fadeIE per Sound, fadeMusicIE for music) so a new fade can stop the old one first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace Framework
{
    public class AudioManager : MonoBehaviour
    {
        [SerializeField] public AudioMixer audioMixer;
        /// <summary>
        /// Baseline music level. Start overwrites it with musicSource's inspector volume, PlayMusic
        /// restores it, and it also scales the step size of the music fade-out.
        /// </summary>
        private float musicVolume = 0.3f;

        /// <summary>
        /// Maps each clip name to the AudioSource built for it in Start, and is the lookup for
        /// PlayAudio, StopAudio and the ambience methods. Because Start uses Add, two sounds with
        /// the same clip name make it throw.
        /// </summary>
        private Dictionary<string, AudioSource> audioDict = new Dictionary<string, AudioSource>();
        public AudioSource musicSource; //bgm音源

        /// <summary>
        /// GetMusicGroup cycles group numbers from 1 to this value.
        /// </summary>
        public int musicGroupNum;

        public static AudioManager Instance;

        /// <summary>
        /// Filled in Awake from music and keyed by clip name, so a later clip with the same name
        /// replaces an earlier one.
        /// </summary>
        Dictionary<string, AudioClip> musicDict = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Clip name of the current ambience, or null. It is static, so it outlives any single
        /// instance, and it only changes when a crossfade finishes or StopAmbSound runs.
        /// </summary>
        public static string curAmbSound;
        /// <summary>
        /// 0 means no group has been chosen yet, so the first GetMusicGroup call picks one at
        /// random.
        /// </summary>
        int curMusicGroup;


        /// <summary>
        /// Inspector entry for one sound. Start turns each entry into an AudioSource and stores
        /// that source back in the entry.
        /// </summary>
        [System.Serializable]
        public class Sound
        {
            public AudioClip clip;
            public AudioMixerGroup outputGroup;  //对应Mixer的哪个组,可以查看自己对应的minxer的组名进行修改
            [Range(0f, 1f)]
            public float volume;

            public bool isPlayOnAwake; //是否设置awake播放音乐
            public bool loop;          //是否循环播放
            public SoundArea soundArea;
            [HideInInspector]
            public AudioSource source; //音源
            /// <summary>
            /// Handle of the fade now running on this sound, so SwitchIndoors and SwitchOutdoors
            /// can stop it before starting the opposite fade.
            /// </summary>
            [HideInInspector]
            public IEnumerator fadeIE; //正在进行的渐入或渐出

        }

        public List<Sound> sounds;

        /// <summary>
        /// 所有预设体音效如环境音设置
        /// </summary>
        private List<Sound> outdoorAudioList = new List<Sound>();

        public List<AudioClip> music;




        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                // Destroy only takes effect at the end of the frame, so the rest of Awake still
                // runs on a duplicate.
                Destroy(this.gameObject);
            }

            foreach (var m in music)
            {
                musicDict[m.name] = m;
            }
        }

        private void Start()
        {
            // Reads the baseline before anything has faded musicSource.
            musicVolume = musicSource.volume;
            if (audioDict == null)
                return;

            foreach (var item in sounds)
            {
                // Each sound gets its own child object named after its clip, so the sources move
                // with the manager and are destroyed with it.
                GameObject go = new GameObject(item.clip.name);
                go.transform.SetParent(this.transform, false);
                //为物体添加AudioSource组件
                AudioSource source = go.AddComponent<AudioSource>();
                source.clip = item.clip;
                source.playOnAwake = item.isPlayOnAwake;
                source.loop = item.loop;
                source.volume = item.volume;
                source.outputAudioMixerGroup = item.outputGroup;

                //标记音源
                item.source = source;

                if (item.isPlayOnAwake)
                {
                    source.Play();
                }

                audioDict.Add(item.clip.name, source);

                //判断是否是室外音效
                if (item.soundArea == SoundArea.Outdoor)
                {
                    outdoorAudioList.Add(item);
                }
            }

        }


        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (Main.model.settingModel == null)
                return;
            // Focus muting applies only when background mute is on and the window state isn't
            // Wallpaper. Otherwise focus changes leave the volume alone.
            if (!Main.model.settingModel.otherSetting.backgroundMute || Main.model.settingModel.windowState == WindowState.Wallpaper)
                return;
            if (!hasFocus)
            {
                // Losing focus sets "Master" to 0, and regaining it restores overallVolume from
                // the settings.
                Common.Instance().SetVolume("Master", 0);
            }
            else
            {
                Common.Instance().SetVolume("Master", Main.model.settingModel.overallVolume);
            }
        }

        /// <summary>
        /// 播放音频
        /// </summary>
        /// <param name="name"></param>
        public void PlayAudio(string name, bool isWait = false, bool randomPitch = false)
        {
            if (!audioDict.ContainsKey(name))
            {
                Debug.LogError("名为" + name + "的音频不存在");
                return;
            }
            // isWait takes precedence over randomPitch. It plays only if the source is idle, so
            // repeated calls don't restart a sound that is still playing.
            if (isWait)
            {
                //解决重复播放
                if (!audioDict[name].isPlaying)
                {
                    // The pitch is reset because an earlier randomPitch call leaves the shared
                    // source at its random pitch.
                    audioDict[name].pitch = 1f;
                    audioDict[name].Play();
                }
                return;
            }
            if (randomPitch)
            {
                // Restarts the source at a pitch between 0.7 and 1.2, so the same effect varies
                // from one play to the next.
                audioDict[name].pitch = UnityEngine.Random.Range(0.7f, 1.2f);
                audioDict[name].Play();
                return;
            }

            audioDict[name].pitch = 1f;
            audioDict[name].Play();
        }
        /// <summary>
        /// 停止音频
        /// </summary>
        /// <param name="name"></param>
        public void StopAudio(string name)
        {
            if (!audioDict.ContainsKey(name))
            {
                Debug.LogError("名为" + name + "的音频不存在");
                return;
            }
            audioDict[name].Stop();
        }
        /// <summary>
        /// 切换环境音
        /// </summary>
        /// <param name="newAmbSound"></param>
        public void SwitchAmbSound(string newAmbSound)
        {
            if (newAmbSound == curAmbSound)
                return;
            StartCoroutine(SwitchAmbSoundIE(newAmbSound));
        }
        /// <summary>
        /// 停止环境音
        /// </summary>
        public void StopAmbSound()
        {
            if (curAmbSound != null)
            {
                // Requires curAmbSound to be a key in audioDict.
                audioDict[curAmbSound].Stop();
                curAmbSound = null;
            }
        }
        /// <summary>
        /// Crossfades ambience. The new source starts at 0 and both sources move by
        /// deltaTime/duration per frame, so with duration 2 at 60 fps each step is about 0.0083 and
        /// the ramp to 1 takes about 2 seconds. It ramps to 1, not to the Sound's configured
        /// volume. If isInCampsite becomes true, the loop stops early and leaves the new source at
        /// whatever partial volume it had reached. In both cases the old ambience is stopped and
        /// curAmbSound is set only at the end.
        /// </summary>
        System.Collections.IEnumerator SwitchAmbSoundIE(string newAmbSound, float duration = 2)
        {
            audioDict[newAmbSound].volume = 0f;
            audioDict[newAmbSound].Play();
            while (audioDict[newAmbSound].volume < 1)
            {

                if (ProjectCode.HUD.isInCampsite)
                {
                    break;
                }
                if (curAmbSound != null)
                {
                    audioDict[curAmbSound].volume -= Time.deltaTime / duration;
                }
                audioDict[newAmbSound].volume += Time.deltaTime / duration;
                yield return null;
            }
            if (curAmbSound != null)
            {
                audioDict[curAmbSound].Stop();
            }
            curAmbSound = newAmbSound;
        }

        /// <summary>
        /// 切换室内音效
        /// </summary>
        public void SwitchIndoors()
        {
            // Any running fade is stopped first so two fades don't fight over the volume. Playing
            // sounds fade out over 0.5 s, and idle ones are set straight to 0 so they stay silent
            // if played later.
            foreach (var an in outdoorAudioList)
            {
                if (an.fadeIE != null)
                    StopCoroutine(an.fadeIE);
                if (an.source.isPlaying)
                {
                    an.fadeIE = FadeOutAudio(an, 0.5f);
                    StartCoroutine(an.fadeIE);
                }
                else
                {
                    an.source.volume = 0;
                }
            }
        }
        /// <summary>
        /// 切换室外音效
        /// </summary>
        public void SwitchOutdoors()
        {
            // Same as SwitchIndoors in reverse: playing sounds fade back in, and idle ones jump
            // straight to their configured volume.
            foreach (var an in outdoorAudioList)
            {
                if (an.fadeIE != null)
                    StopCoroutine(an.fadeIE);
                if (an.source.isPlaying)
                {
                    an.fadeIE = FadeInAudio(an, 0.5f);
                    StartCoroutine(an.fadeIE);
                }
                else
                {
                    an.source.volume = an.volume;
                }

            }
        }



        /// <summary>
        /// The step is proportional to the starting volume, so any level reaches 0 in about
        /// duration seconds. For example, a start of 0.6 with duration 0.5 drops 1.2 per second.
        /// The final assignment pins the result to exactly 0.
        /// </summary>
        private System.Collections.IEnumerator FadeOutAudio(Sound sound, float duration)
        {
            float startVolume = sound.source.volume; // 获取音频的起始音量
            while (sound.source.volume > 0)
            {
                sound.source.volume -= startVolume * Time.deltaTime / duration;
                yield return null;
            }
            sound.source.volume = 0; // 确保音量降到0
        }

        /// <summary>
        /// 音频渐入方法
        /// </summary>
        /// <param name="sound"></param>
        /// <param name="duration"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator FadeInAudio(Sound sound, float duration)
        {
            // Rises from the source's current volume to the configured Sound.volume at
            // volume/duration per second. If the source is already at or above the target, the
            // loop is skipped and the volume is simply set to the target.
            float startVolume = sound.volume;
            while (sound.source.volume < startVolume)
            {
                sound.source.volume += startVolume * Time.deltaTime / duration;
                yield return null;
            }
            sound.source.volume = startVolume;
        }






        /// <summary>
        /// 播放背景音乐
        /// </summary>
        public void PlayMusic(string musicName, bool loop = true)
        {
            // The volume is reset before the lookup, so even an unknown name undoes a faded-out
            // state.
            musicSource.volume = musicVolume;
            if (musicDict.TryGetValue(musicName, out var clip))
            {
                musicSource.clip = clip;
                musicSource.loop = loop;
                musicSource.Play();
            }
            else
            {
                Debug.LogWarning("未找到背景音乐: " + musicName);
            }
        }
        /// <summary>
        /// 获取背景音乐组，随机获取背景音乐
        /// </summary>
        public int GetMusicGroup(bool next = false)
        {
            // With musicGroupNum 3, the first call picks 1, 2 or 3, because the int overload of
            // Random.Range excludes its upper bound. With next set, 3 wraps to 1; without next,
            // the current group is returned unchanged.
            if (curMusicGroup == 0)
            {
                curMusicGroup = UnityEngine.Random.Range(1, musicGroupNum + 1);
            }
            else
            {
                if (next)
                {
                    curMusicGroup = curMusicGroup + 1 > musicGroupNum ? 1 : curMusicGroup + 1;
                }
            }
            return curMusicGroup;
        }

        /// <summary>
        /// Music fade now running, kept so SwitchMusic can cancel it before starting another.
        /// </summary>
        IEnumerator fadeMusicIE = null;
        /// <summary>
        /// 渐出然后切换背景音乐
        /// </summary>
        /// <param name="newMusicName"></param>
        /// <param name="fadeDuration"></param>
        public void SwitchMusic(string newMusicName, float fadeDuration = 4f)
        {
            if (fadeMusicIE != null)
                StopCoroutine(fadeMusicIE);
            fadeMusicIE = FadeMusic(newMusicName, fadeDuration);
            StartCoroutine(fadeMusicIE);
        }

        /// <summary>
        /// Lowers musicSource at musicVolume/duration per second, so a fade from the baseline takes
        /// about duration seconds and a fade from a lower level finishes sooner. With a null name
        /// it stops here and leaves the music silent. Otherwise it waits a fixed 4 seconds of
        /// silence, then plays the new clip looping at the baseline volume.
        /// </summary>
        IEnumerator FadeMusic(string newMusicName = null, float duration = 4f)
        {
            while (musicSource.volume > 0)
            {
                musicSource.volume -= musicVolume * Time.deltaTime / duration;
                yield return null;
            }
            if (newMusicName == null)
                yield break;
            Log.Info("播放" + newMusicName, false);
            yield return new WaitForSeconds(4f);
            PlayMusic(newMusicName, true);
            musicSource.volume = musicVolume;
        }

        public void SetMusicLoop(bool loop)
        {
            musicSource.loop = loop;
        }
    }
}
