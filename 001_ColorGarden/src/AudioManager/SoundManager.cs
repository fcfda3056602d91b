/*
 * Plays clips from its serialized list, found by name, on AudioSource components it adds to its
 * own object and keeps in named groups. PlaySound picks a source through GetSource. StopSounds
 * stops a group or fades out its playing sources. A fading source leaves its group and is
 * destroyed when FadeOut ends.
 */
using System.Collections;
using System.Collections.Generic;
using Infra.AudioManager;
using UnityEngine;

namespace AudioManager
{
    /// <summary>
    /// Plays the clips it holds, found by name, on audio sources kept per group.
    /// </summary>
    public class SoundManager : MonoBehaviour, IAudioManager
    {
        private const float FadeOutTime = 0.3f;

        [SerializeField] private List<AudioClip> _clips;

        private readonly Dictionary<string, List<AudioSource>> _groups = new Dictionary<string, List<AudioSource>>();

        /// <summary>
        /// The saved sound setting (on by default) takes effect at launch, before the settings popup
        /// first opens.
        /// </summary>
        private void Awake()
        {
            // The stored 1 or 0 becomes full volume or silence for the whole listener.
            AudioListener.volume = PlayerPrefs.GetInt("SoundSettings", 1);
        }

        public void PlaySound(string clipName, string group = "", PlayType playType = PlayType.OneShot, bool loop = false)
        {
            var clip = _clips.Find(c => c.name == clipName);
            if (clip == null)
            {
                Debug.LogWarning($"SoundManager: no clip named {clipName}");
                return;
            }

            // A one-shot plays on the group's first source, busy or not, so one-shots in a group
            // overlap on one source.
            if (playType == PlayType.OneShot)
            {
                GetSource(group, false).PlayOneShot(clip);
                return;
            }
            if (playType == PlayType.Single)
            {
                // Single clears the group first; any other non-one-shot type plays beside sounds
                // already running.
                StopSounds(group);
            }
            var source = GetSource(group, true);
            source.clip = clip;
            source.loop = loop;
            source.Play();
        }

        public void StopSounds(string group, bool fadeOut = false)
        {
            if (!_groups.TryGetValue(group, out var sources))
            {
                return;
            }
            // Iterates a copy, since fading sources are removed from the list inside the loop.
            foreach (var source in sources.ToArray())
            {
                if (!fadeOut)
                {
                    // A stopped source stays in its group and is reused later as a free source.
                    source.Stop();
                }
                else if (source.isPlaying)
                {
                    // A fading source leaves its group, so new sounds never land on it.
                    sources.Remove(source);
                    StartCoroutine(FadeOut(source));
                }
            }
        }

        private AudioSource GetSource(string group, bool free)
        {
            if (!_groups.TryGetValue(group, out var sources))
            {
                _groups[group] = sources = new List<AudioSource>();
            }
            // For example, a group of two playing sources with free set finds none, so a third is
            // added.
            var source = free ? sources.Find(s => !s.isPlaying) : sources.Count > 0 ? sources[0] : null;
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                sources.Add(source);
            }
            return source;
        }

        private IEnumerator FadeOut(AudioSource source)
        {
            var volume = source.volume;
            for (var time = 0f; time < FadeOutTime; time += Time.deltaTime)
            {
                // Volume falls linearly: starting at 0.8, after 0.15 s it is 0.8 × (1 − 0.5) =
                // 0.4.
                source.volume = volume * (1f - time / FadeOutTime);
                yield return null;
            }
            Destroy(source);
        }
    }
}
