/*
 * Shows the player's current piece and the package's monster as sprites, and plays short animator
 * bursts on them. A static instance set in Awake lets the static UpdateMonster and UpdatePiece
 * reach the scene objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PieceAndMonster : MonoBehaviour {

	public static PieceAndMonster instance;
	public GameObject piece;
	public GameObject monster;
	/// <summary>
	/// This is static, so it survives scene loads; -1 means no piece has been shown yet, so the
	/// first UpdatePiece call never plays the effect.
	/// </summary>
	private static int oldNumPiece = -1;

	void Awake() {
		instance = this;
	}

	public static void UpdateMonster() {
		int numMonster = Game.numLevelPackage;
		instance.monster.GetComponent<SpriteRenderer> ().sprite = Game.instance.monstersSprites [numMonster];
	}

	public void AnimateMonster() {
		StartCoroutine (CoroutineAnimateMonster ());
	}
	public IEnumerator CoroutineAnimateMonster() {
		// The Animate flag is held for 0.5 s, and the rotation is reset a second after it is
		// cleared.
		instance.monster.GetComponent<Animator> ().SetBool ("Animate", true);
		yield return new WaitForSeconds (0.5f);
		instance.monster.GetComponent<Animator> ().SetBool ("Animate", false);
		yield return new WaitForSeconds(1);
		instance.monster.transform.rotation = Quaternion.identity;
	}

	public static void UpdatePiece() {
		int numPiece = SaveLoad.savedUser.GetNumPiece();
		// The sound and an enlarged promotion burst play only when the piece index has risen since
		// the last call.
		if (oldNumPiece != -1 && numPiece > oldNumPiece) {
			Sounds.instance.Play (Sounds.instance.nextPieceSound);
			GameObject goParticle = Instantiate (ParticleManager.particleManager.promotionParticle, instance.piece.transform.position, instance.piece.transform.rotation);
			goParticle.GetComponent<ParticleSystem> ().startSize = 13;
		}
		instance.piece.GetComponent<SpriteRenderer> ().sprite = Game.instance.piecesSprites [numPiece];
		oldNumPiece = numPiece;
	}

	public void AnimatePiece() {
		StartCoroutine (CoroutineAnimatePiece ());
	}
	public IEnumerator CoroutineAnimatePiece() {
		instance.piece.GetComponent<Animator> ().SetBool ("Animate", true);
		yield return new WaitForSeconds (0.74f);
		instance.piece.GetComponent<Animator> ().SetBool ("Animate", false);
		yield return new WaitForSeconds(1f);
		instance.piece.transform.rotation = Quaternion.identity;
	}
}
