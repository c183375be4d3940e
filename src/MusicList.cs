/*
 * Parallel per-song arrays: display names, resource names loaded under Songs/, and menu
 * backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicList : MonoBehaviour
{
    public string[] songName;
    public string[] song;
    public Sprite[] background;
}
