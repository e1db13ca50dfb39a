/*
 * Plays a random battle ambience clip about every twelve seconds while sound effects are enabled,
 * and stops the source on any frame in which they are off.
 */
using UnityEngine;

public class BattleBirdSound : MonoBehaviour
{
    public AudioSource source;
    private float counter = 0.0f;
    private float limite = 12.0f;
    private int index = 1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!SoundManager.GetInstance().isEffectOpen())
        {
            source.Stop();
        }

        if (counter >= limite)
        {
            counter = 0.0f;
            if (SoundManager.GetInstance().isEffectOpen())
            {
                // Integer Random.Range excludes its upper bound, so index is 1 to 4 and the clips
                // requested are Fight1 to Fight4.
                index = Random.Range(1, 5);
                AudioClip clip = SoundManager.GetInstance().GetAudioClip("Fight" + index);
                source.clip = clip;
                source.Play();
            }
        }
        else
        {
            counter += Time.deltaTime;
        }
    }
}
