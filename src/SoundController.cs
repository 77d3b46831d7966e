/*
 * Plays named one-shot sound effects through one static instance, so any script can call playSound
 * without a reference; nothing plays while the GameManager sound setting is off.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioClip soundGameOver;
    public AudioClip soundPlayerHit;
    public AudioClip soundButtonClick;
    public AudioClip soundGoldPoint;
    public AudioClip soundPlayerJump;

    /// <summary>
    /// Assigned in Start, so playSound fails if called before this object's Start runs; a later
    /// SoundController replaces it.
    /// </summary>
    public static SoundController instance;

	void Start () {
        instance = this;
	}
	
	void Update () {
	
	}

    public static void playSound(soundGame currentSound)
    {
        if (GameManager.Instance.isSoundPlay)
        {
            switch (currentSound)
            {
                case soundGame.GameOver:
                    instance.audio.PlayOneShot(instance.soundGameOver);
                    break;
                case soundGame.PlayerHit:
                    instance.audio.PlayOneShot(instance.soundPlayerHit);
                    break;
                case soundGame.ButtonClick:
                    instance.audio.PlayOneShot(instance.soundButtonClick);
                    break;
                case soundGame.GoldPoint:
                    instance.audio.PlayOneShot(instance.soundGoldPoint);
                    break;
                case soundGame.PlayerJump:
                    instance.audio.PlayOneShot(instance.soundPlayerJump);
                    break;
                default:
                    break;
            }
        }
    }

}
