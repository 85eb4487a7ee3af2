/*
 * Keeps the most recently awakened AudioCtrl as a static instance and plays winClip once through
 * audioSource; GetInstance gives null before any Awake.
 */
using UnityEngine;

public class AudioCtrl : MonoBehaviour
{
    static AudioCtrl instance;
    public AudioSource audioSource;
    public AudioClip winClip;

    void Awake()
    {
        instance = this;
    }

    public static AudioCtrl GetInstance()
    {
        return instance;
    }

    public void PlayWinAudio()
    {
        audioSource.PlayOneShot(winClip);
    }
}
