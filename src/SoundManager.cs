/*
 * Keeps one instance in _soundManager across scene loads, gives each Sound its own AudioSource set
 * up from that Sound's fields, and plays the sound named "BG" at Start.
 */
using UnityEngine.Audio;
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    public Sound[] sounds;

    public static SoundManager _soundManager;

    void Awake() {
        if (_soundManager == null) {
            _soundManager = this;
        }
        else {
            Destroy (gameObject);
        }
        DontDestroyOnLoad(gameObject);

        foreach (Sound s in sounds) {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;

            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    public void play (string name) {
        // Matching is exact and case-sensitive, and the first match wins. Array.Find returns null
        // when no name matches, so the next line throws.
        Sound s = Array.Find(sounds, sound =>sound.name == name);
        s.source.Play();
    }
    void Start()
    {
        play("BG");
    }

    void Update()
    {
    }

}
