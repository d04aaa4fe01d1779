/*
 * Shows both sides' janken hands after a round. Each choice is mapped to spriteGuu, spriteCho or
 * spritePaa, and anything else to spriteNull. The player's side takes a JankenType while the
 * penguin's side takes an EnemyActionType, so any enemy action other than the three janken actions
 * shows the null sprite. Start hides both images until the first result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Challenge
{
public class JankenResultCanvasCtrl : MonoBehaviour
{
    public Sprite  spriteGuu;
    public Sprite  spriteCho;
    public Sprite  spritePaa;
	public Sprite  spriteNull;
    public Image   imageJankenItto;
    public Image   imageJankenPenguin;

    void Start()
    {
        HideJankenResult();
    }

    public void ShowJankenResult(ChallengeCtrl.JankenType ittoResultJanken, ChallengeCtrl.EnemyActionType penguinResultJanken)
    {
        switch (ittoResultJanken)
        {
            case ChallengeCtrl.JankenType.Goo:   imageJankenItto.sprite = spriteGuu; break;
            case ChallengeCtrl.JankenType.Cho:   imageJankenItto.sprite = spriteCho; break;
            case ChallengeCtrl.JankenType.Paa:   imageJankenItto.sprite = spritePaa; break;
            default:                             imageJankenItto.sprite = spriteNull; break;
        }

        switch (penguinResultJanken)
        {
            case ChallengeCtrl.EnemyActionType.JankenGoo:   imageJankenPenguin.sprite = spriteGuu; break;
            case ChallengeCtrl.EnemyActionType.JankenCho:   imageJankenPenguin.sprite = spriteCho; break;
            case ChallengeCtrl.EnemyActionType.JankenPaa:   imageJankenPenguin.sprite = spritePaa; break;
            default:                                        imageJankenPenguin.sprite = spriteNull; break;
        }
        imageJankenItto.gameObject.SetActive(true);
        imageJankenPenguin.gameObject.SetActive(true);

		// Plays the AudioSource's own assigned clip as a one-shot, then fires PopHandIcon once
		// both images are active.
		GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);

		GetComponent<Animator>().SetTrigger("PopHandIcon");
	}

    public void HideJankenResult()
    {
        imageJankenItto.gameObject.SetActive(false);
        imageJankenPenguin.gameObject.SetActive(false);
    }
}
}
