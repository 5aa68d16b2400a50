/*
 * Plays weapon sounds through five AudioSources. Each request goes to AudioManager.PlayExtern on
 * the first source that is not playing, so up to five sounds can overlap. When all five are busy,
 * the request is dropped.
 */
using UnityEngine;
using Game.Managers;
using Game.Utils;

namespace Game.Player{
    public class AudioWeaponController : MonoBehaviour {
        [SerializeField]
        AudioSource _audioSource1;
        [SerializeField]
        AudioSource _audioSource2;
        [SerializeField]
        AudioSource _audioSource3;
        [SerializeField]
        AudioSource _audioSource4;
        [SerializeField]
        AudioSource _audioSource5;

        public void Play(string name){
            // A reload first stops sources 1 to 3. Source 1 is then free, so the reload always
            // plays on it, while sources 4 and 5 keep playing.
            if(name == GlobalConstants.Audio.Reload){
                _audioSource1.Stop();
                _audioSource2.Stop();
                _audioSource3.Stop();
            }

            if(!_audioSource1.isPlaying){
                AudioManager.Instance.PlayExtern(name, _audioSource1, false);
            }
            else if(!_audioSource2.isPlaying){
                AudioManager.Instance.PlayExtern(name, _audioSource2, false);
            }
            else if(!_audioSource3.isPlaying){
                AudioManager.Instance.PlayExtern(name, _audioSource3, false);
            }
            else if(!_audioSource4.isPlaying){
                AudioManager.Instance.PlayExtern(name, _audioSource4, false);
            }
            else if(!_audioSource5.isPlaying){
                AudioManager.Instance.PlayExtern(name, _audioSource5, false);
            }
        }
    }
}
