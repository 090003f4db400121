/*
 * Steps through a list of pickup sounds so quick successive collections rise through the clips. It
 * resets to the first clip after a gap of three seconds or more.
 */
using UnityEngine;

/*
 * CoinCollectSound
 * Extension to Coin to play a diffirent sound on each coin collection when needed.
 */
public class CoinCollectSound : MonoBehaviour
{
    public AudioClip[] coinCollectSound;
    /// <summary>
    /// Index and time are static, so all coins share one sequence.
    /// </summary>
    private static int lastCollectIndex = 0;
    private static float lastCollectTime = 0;
    private static float maxCollectDelay = 3;
    private AudioSource source;

	void Start () {
	}
	
	public void PlayCollectSound()
    {
        if (coinCollectSound.Length > 0)
        {
            source = gameObject.SafeComponent<AudioSource>();

            if (Time.time - lastCollectTime < maxCollectDelay) 
            {
                lastCollectIndex++;

                // With 3 clips, pickups each under 3 s apart play clips 0, 1, 2, 2, 2. The else
                // branch steps the index back so it stays on the last clip.
                if (lastCollectIndex < coinCollectSound.Length) 
                {
                    source.PlayOneShot(coinCollectSound[lastCollectIndex]);
                } 
                else 
                {
                    source.PlayOneShot(coinCollectSound[lastCollectIndex -= 1]);
                }
                
            } 
            else 
            {
                lastCollectIndex = 0;
                source.PlayOneShot(coinCollectSound[0]);
            }

            lastCollectTime = Time.time;
        }
    }
}
