/*
 * Plays sound and particle effects when this block collides. The effects are chosen from
 * TheStack's static flags, and they play only while the block's local x lies strictly between -50
 * and 49.
 */
using UnityEngine;

public class BlockCollision : MonoBehaviour {
    public AudioSource stackedEffect ;
    public AudioSource explodeSound;
    public ParticleSystem comboEffect;
    public ParticleSystem coinsEffect;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // The shared volume setting is copied every frame so the stacked sound follows changes
        // made elsewhere.
        stackedEffect.volume = volumeSetting.volume;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        
        if(transform.localPosition.x > -50)
        {
            if (transform.localPosition.x < 49) {

                // The explosion sound plays when the block is explosive and no score was added.
                // The combo and stacked effects can both fire on the same collision.
                if (TheStack.isExplosive && !TheStack.addScore) {
                    explodeSound.Play();
                }
                if (TheStack.isCombo) {
                    stackedEffect.Play();
                    comboEffect.Play();
                }
                if (TheStack.stacked && TheStack.addScore) {
                    coinsEffect.Play();
                    stackedEffect.Play();
                }
            }
        }

    }
}
