/*
 * Plays named clips through the AudioSource on the MasterAgent's object. Clips are registered once
 * by name. "bgm" loops as music, gated by the sound setting, and every other name plays as a
 * one-shot effect, gated by the effect setting.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using I2.Loc;

namespace Com.Selreria.Casino.Agent
{
    public class AudioAgent : AbstractAgent
    {
        Dictionary<string, AudioClip> audioDictionary;

        public AudioAgent(MasterAgent masterAgent) : base(masterAgent)
        {
            audioDictionary = new Dictionary<string, AudioClip>();
        }
        
        private void PlaySoundEffect(AudioClip audioClip, float volume = 1f)
        {
            if (Master.Setting.IsSoundEffect)
            {
                Master.GetComponent<AudioSource>().PlayOneShot(audioClip, volume);
            }
        }

        private void PlaySound(AudioClip audioClip, float volume = 1f)
        {
            if (Master.Setting.IsSound)
            {
                AudioSource source = Master.GetComponent<AudioSource>();
                // Setting clip and loop replaces whatever music was playing on the shared source.
                source.loop = true;
                source.clip = audioClip;
                source.volume = volume;
                source.Play();
            }
        }

        public void AddAudio(string name, AudioClip clip)
        {
            // Duplicate names are ignored, so the first clip registered under a name stays.
            if (audioDictionary.ContainsKey(name)) { return; }
            audioDictionary.Add(name, clip);
        }

        public void PlayAudio(string name, float volume = 1f)
        {
            if (audioDictionary.ContainsKey(name))
            {
                if(name == "bgm")
                {
                    PlaySound(audioDictionary[name], volume);
                }
                else
                {
                    PlaySoundEffect(audioDictionary[name], volume);
                }
            }
            else
            {
                // Unknown names are only logged; nothing plays.
                MasterAgent.Log("No audio clip found - " + name);
            }
        }

        public void stopAudio()
        {
            AudioSource source = Master.GetComponent<AudioSource>();
            // Stops the shared source's current clip, such as the looping music.
            source.Stop();

        }
    }
}
