/*
 * Plays one-shot effect clips through a shared effects source and mutes or unmutes both effect and
 * music sources together, while other code reaches it through the static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
public class SoundManager : MonoBehaviour {
    
    //sound obje
   
    public AudioSource soundSource;                
    public AudioSource musicSource;  
    public  AudioClip buttonSound,BackGroundSound,BottleCrashSound,CrowHitSound,TruckCarSound, MusicSound ; 
    
    /// <summary>
    /// Null until Awake runs, then overwritten by each Awake, so the last SoundManager to wake is
    /// the one returned.
    /// </summary>
    private static SoundManager instance = null;
    public static SoundManager Instance
    {
        get { return instance; }
    }

    void Start()
    {
       
        Debug.Log("MyName " + gameObject.name);
       
    }

    //button sound play
    public void PlayButtonSound()
    {
        soundSource.PlayOneShot(buttonSound);
       
    }
      
    public void PlayBottleCrashSound()
    {

        soundSource.PlayOneShot(BottleCrashSound);

    }

    public void PlayAgainstCarSound()
    {
        soundSource.PlayOneShot(TruckCarSound);
    }

    //Crow File play 
    public void OnCrowHit()
    {
        soundSource.PlayOneShot(CrowHitSound);
    }

    void Awake()
    {
        instance = this;
    }

    //on and off music
    public void OnMusic()
    {
        musicSource.mute = false;
        soundSource.mute = false;
        
    }
    /// <summary>
    /// Mutes effects as well as music, and OnMusic unmutes both.
    /// </summary>
    public void Offmusic()
    {
        musicSource.mute = true;
        soundSource.mute = true;

        
    }
}
