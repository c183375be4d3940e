/*
 * Wraps the AudioSource on a song prefab and carries that song's loop encoding and a three-value
 * speed array for the game controller. On Start it caches the AudioSource and reads the favourite
 * flag and play count stored under the audio clip's name.
 */
using UnityEngine;

public class Song : MonoBehaviour
{
    private AudioSource song;

    public int[] loop;
    public bool isFavorit;
    public int numOfPlay;

    //the first speed is starting speed
    //second is which amount should speed become after each loop
    //third is max speed
    public float[] speeds = new float[3];

    private void Start() {
        song = GetComponent<AudioSource>();
        isFavorit = PlayerPrefs.GetInt("Fav_" + GetClip().name) == 1;
        numOfPlay = PlayerPrefs.GetInt("Num_" + GetClip().name);
    }

    public void SetLoop(int[] loop)
    {
        this.loop = loop;
    }

    public AudioClip GetClip()
    {
        // Reads the AudioSource directly instead of the cached field, so it works right after
        // Instantiate, before this object's Start has run.
        return GetComponent<AudioSource>().clip;
    }

    public void SetSpeeds(float[] speeds)
    {
        this.speeds = speeds;
    }

    public void SetMusic(AudioClip clip)
    {
        GetComponent<AudioSource>().clip = clip;
    }

    public int[] GetLoop()
    {
        return loop;
    }

    public float[] GetSpeeds()
    {
        return speeds;
    }

    public void PlaySong()
    {
        song.Play();
    }
    public void ChangeSpeed()
    {
        song.pitch = 2;
    }

    public void StopSong()
    {
        song.Stop();
    }

    public void PauseSong()
    {
        song.Pause();
    }

    public void UnPauseSong()
    {
        song.UnPause();
    }
}
