/*
 * Plays a sound effect and destroys its own object five seconds after Start; the static instance
 * gives other code access while it exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFEffectUI : MonoBehaviour {
    public static TFEffectUI instance;
    public List<AudioClip> m_AudioSource;

    void OnDestroy() {
        instance = null;
    }

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {
        Destroy(gameObject, 5);
    }

    /// <summary>
    /// Picks the first listed clip whose name matches; with no match, the AudioSource replays its
    /// current clip.
    /// </summary>
    public void SetAudioType(string clip) {
        AudioSource source = gameObject.GetComponent<AudioSource>();
        for (int i = 0; i < m_AudioSource.Count; i++) {
            if (m_AudioSource[i].name == clip) {
                source.clip = m_AudioSource[i];
                break;
            }
        }
        source.Play();
    }
}
