using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MarchingBytes;

/// <summary>
/// Plays the clip named by key on an AudioSource from the "audio" pool. The pooled object goes back
/// when its clip has played or when a caller returns it; with the sound off ("audioSwitch" 0, set
/// by Audio_Menu) nothing plays and null is returned.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    public AudioClip[] clips;
    private Dictionary<string, AudioClip> clipDic;
    // 每个音效对象最近一次播放的编号，旧的回收协程不会收走新的播放
    private Dictionary<GameObject, int> playIds = new Dictionary<GameObject, int>();
    private int playId;

    private void Awake()
    {
        instance = this;
        clipDic = new Dictionary<string, AudioClip>();
        foreach (AudioClip clip in clips)
        {
            clipDic[clip.name] = clip;
        }
    }

    public GameObject PlayAudio(string key)
    {
        if (PlayerPrefs.GetInt("audioSwitch", 1) == 0)
        {
            return null;
        }
        AudioClip clip;
        if (!clipDic.TryGetValue(key, out clip))
        {
            Debug.Log("no audio clip " + key);
            return null;
        }
        GameObject go = EasyObjectPool.instance.GetObjectFromPool("audio", transform.position, Quaternion.identity);
        AudioSource source = go.GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        playId++;
        playIds[go] = playId;
        StartCoroutine(BackToPool(go, playId, clip.length));
        return go;
    }

    IEnumerator BackToPool(GameObject go, int id, float time)
    {
        // Real time: popups pause the game while their sounds play.
        yield return new WaitForSecondsRealtime(time);
        if (go != null && go.activeSelf && playIds[go] == id)
        {
            EasyObjectPool.instance.ReturnObjectToPool(go);
        }
    }
}
