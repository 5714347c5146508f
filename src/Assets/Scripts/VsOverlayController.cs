/*
 * Animates a versus splash between the player's and the boss's head shots over about 2.5 seconds.
 * Start assigns both pictures, scales each to height 3 with its own aspect ratio, and plays a
 * sound. Update then slides the heads in, shrinks the Vs mark into place, shows the lightning and
 * fades everything out.
 */
using UnityEngine;

public class VsOverlayController : MonoBehaviour
{
    public Transform BossHead;
    public Transform PlayerHead;
    public Transform Lightning;
    public Transform Vs;

    float time;

	// Use this for initialization
    void Start()
    {
        Texture2D bossPic = ScoreController.instance.BossHeadShot;
        BossHead.renderer.material.mainTexture = bossPic;
        // The width follows the picture's aspect ratio: a 200x100 picture gets an x scale of 6.
        BossHead.localScale = new Vector3(3.0f * bossPic.width / bossPic.height, 3.0f, 3.0f);

        Texture2D playerPic = PlayerController.instance.CharacterData[(int)State.Character].BossHeadShot;
        PlayerHead.renderer.material.mainTexture = playerPic;
        PlayerHead.localScale = new Vector3(3.0f * playerPic.width / playerPic.height, 3.0f, 3.0f);

        time = 0.0f;

        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Versus", 0.7f);
    }
	
	// Update is called once per frame
	void Update () 
    {
	
        // During the first half second, time * 2 runs from 0 to 1, sliding the heads from ±15 to
        // ±6 horizontally.
        if (time < .5f)
        {
            PlayerHead.localPosition = Vector3.Lerp(new Vector3(-15.0f, 2.0f, 0.0f), new Vector3(-6.0f, 2.0f, 0.0f), time * 2);
            BossHead.localPosition = Vector3.Lerp(new Vector3(15.0f, -2.0f, 0.0f), new Vector3(6.0f, -2.0f, 0.0f), time * 2);

        }
        else if (time >= .5f && time < 1.0f)
        {

            Vs.active = true;
            // From 0.5 to 1 second, the Vs mark shrinks from scale 20 to 2.
            Vs.localScale = 2*Vector3.Lerp(Vector3.one * 10, Vector3.one, (time-0.5f) * 2);
        }
        else if (time >= 1.0f && time < 2.0f)
        {
            Lightning.active = true;
        }
        else
        {
            Material mat = BossHead.renderer.material;
            // After 2 seconds, alpha (2.5 - time) * 2 falls from 1 to 0 by 2.5 seconds.
            Color colour = new Color(1.0f, 1.0f, 1.0f, (2.5f - time) * 2);
            Vs.renderer.material.color = colour;
            Lightning.renderer.material.color = colour;
            PlayerHead.renderer.material.color = colour;
            mat.color = colour;
        }

        time += Time.deltaTime;
	}
}
