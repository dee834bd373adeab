/*
 * Per-clip settings that SoundManager copies onto the AudioSource it creates and stores in source.
 */
using UnityEngine.Audio;
using System;
using UnityEngine;

[System.Serializable]
public class Sound {

    public string name;
    public AudioClip clip;
    [Range (0f,1f)]
    public float volume;
    [Range (0f,1f)]
    public float pitch;
    [HideInInspector]
    public AudioSource source;
    public bool loop;
}
