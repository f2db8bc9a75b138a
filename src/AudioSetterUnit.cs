/*
 * On Start, registers the clips set in the inspector with the master's audio agent, then starts
 * background music when the active scene is the Lobby.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Com.Selreria.Casino.Agent;

public class AudioSetterUnit : MonoBehaviour
{
    [Serializable]
    public class AudioClipEntry
    {
        public String audioName;
        public AudioClip audioClip;

    }

    private static bool isActivated = false;

    private MasterAgent Master;

    public AudioClipEntry[] audioClips;

    public void Start()
    {
        Master = MasterAgent.Instance;

        MasterAgent.Log("audio init clip count:" + audioClips.Length);
        foreach (AudioClipEntry clipEntry in this.audioClips)
        {
            // AddAudio ignores a name already registered, so the first clip under a name is the
            // one kept.
            Master.audioAgent.AddAudio(clipEntry.audioName, clipEntry.audioClip);
        }


        if (SceneManager.GetActiveScene().name == "Lobby")
        {
            Master.audioAgent.PlayAudio("bgm");
        }

    }
}
