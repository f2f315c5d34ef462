/*
 * Plays each new clip once at zero volume on the given source and stops it straight away. It then
 * restores the source's clip, volume and playback and returns how many clips it handled.
 */
using System.Collections.Generic;
using UnityEngine;


namespace NicheTweaks.Utils;


internal static class AudioPrewarmUtils {
  internal static int Prewarm(AudioSource audioSource, IEnumerable<AudioClip> clips, HashSet<int> prewarmedClipIds) {
    AudioClip originalClip = audioSource.clip;
    float originalVolume = audioSource.volume;
    float originalTime = audioSource.time;
    bool wasPlaying = audioSource.isPlaying;
    int prewarmedCount = 0;
    foreach (AudioClip clip in clips) {
      // Null and streaming clips are skipped. HashSet.Add both checks and records the ID, so each
      // clip is handled once across all calls that share the set.
      if (clip == null || clip.loadType == AudioClipLoadType.Streaming || !prewarmedClipIds.Add(clip.GetInstanceID())) continue;
      audioSource.clip = clip;
      audioSource.volume = 0f;
      audioSource.Play();
      audioSource.Pause();
      audioSource.Stop();
      audioSource.time = 0f;
      prewarmedCount++;
    }
    audioSource.clip = originalClip;
    audioSource.volume = originalVolume;
    if (wasPlaying && originalClip != null) {
      audioSource.time = Mathf.Min(originalTime, originalClip.length);
      audioSource.Play();
    } else audioSource.Stop();
    return prewarmedCount;
  }
}
