/*
 * Spawns and toggles the board's visual effects. Effect prefabs are instantiated at positions from
 * Board.GetCellPosition with Game's rotation, and most are paired with a sound from Sounds. The
 * static particleManager is set in Start and used by GameButtons and PieceAndMonster. The fire and
 * explosion objects are switched on and off rather than spawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour {

	public static ParticleManager particleManager;
	public GameObject checkParticle;
	public GameObject takePieceParticle;
	public GameObject promotionParticle;
	public GameObject castlingParticle;
	public GameObject valueParticle;
	public GameObject[] Fires;
	public GameObject Explosion;
	public AudioClip whooshSound;
	public Texture texture1, texture3, texture5, texture9, texture100;

	// Use this for initialization
	void Start () {
		particleManager = this;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void CreateCheckParticle(int x, int y, int newX, int newY, bool isTarget = false) {
		// The effect is placed halfway between the two cells, and the ray component receives both
		// endpoints plus whether it marks a target.
		GameObject checkObject = Instantiate(checkParticle, Vector2.Lerp(Board.GetCellPosition(x,y), Board.GetCellPosition(newX,newY),0.5f), Game.instance.gameObject.transform.rotation);
		ParticleRayCheck particle = checkObject.GetComponent<ParticleRayCheck> ();
		particle.isTarget = isTarget;
		particle.x = x;
		particle.y = y;
		particle.newX = newX;
		particle.newY = newY;
	}

	/// <summary>
	/// Passing withSound as false suppresses both sounds; isCup picks the cup sound over the
	/// capture sound.
	/// </summary>
	public void CreateTakePieceParticle(int x, int y, bool isCup = false, bool withSound = true) {
		Instantiate(takePieceParticle, Board.GetCellPosition (x, y), Game.instance.gameObject.transform.rotation);
		if (!withSound) {
			return;
		}
		if (isCup) {
			Sounds.instance.Play (Sounds.instance.collectCupSound);
		} else {
			Sounds.instance.Play (Sounds.instance.takePieceSound);
		}
	}

	internal void CreatePromotionParticle (int x, int y)
	{
		Sounds.instance.Play (Sounds.instance.promotionSound);
		Instantiate (promotionParticle, Board.GetCellPosition (x, y), Game.instance.gameObject.transform.rotation);
	}

	internal void CreateCastlingParticle (int x, int y,int newX, int newY)
	{
		Sounds.instance.Play (Sounds.instance.castlingSound);
		// The castling effect sits midway between the two given cells.
		Instantiate (castlingParticle, Vector2.Lerp(Board.GetCellPosition(x,y), Board.GetCellPosition(newX, newY), 0.5f), Game.instance.gameObject.transform.rotation);
	}

	internal void createValueParticle (string piece, int x, int y)
	{
		GameObject particle = Instantiate (valueParticle, Board.GetCellPosition (x, y), Game.instance.gameObject.transform.rotation);
		Texture textureToChange;
		// Knight and Bishop share texture3, and any name not listed here gets texture100.
		switch (piece) {
		
		case "Pawn":
			textureToChange = texture1;
			break;
		case "Knight":
		case "Bishop":
			textureToChange = texture3;
			break;
		case "Rook":
			textureToChange = texture5;
			break;
		case "Queen":
			textureToChange = texture9;
			break;
		default:
			textureToChange = texture100;
			break;
		}
		// Reading .material gives this instance its own material copy, so other value particles
		// keep their textures.
		particle.transform.Find ("Text PS").GetComponent<Renderer> ().material.SetTexture ("_MainTex", textureToChange);
	}

	internal void ActiveFireParticle(int num)
	{
		// num indexes Fires directly, and UnActiveFireParticles turns all of them off along with
		// the explosion.
		Fires [num].SetActive (true);
		Sounds.instance.Play (Sounds.instance.explosionSound);
	}

	internal void ActiveExplosionParticle()
	{
		Explosion.SetActive (true);
		Sounds.instance.Play (Sounds.instance.largeExplosionSound);
	}

	internal void UnActiveFireParticles()
	{
		foreach (var fire in Fires)
		{
			fire.SetActive (false);
		}
		Explosion.SetActive (false);
	}

	/// <summary>
	/// Each entry is {x, y, newX, newY}, and isHitAllTargets becomes the ray's isTarget flag.
	/// </summary>
	public void CreateChecks(List<int[]> checks, bool isHitAllTargets = false) {
		foreach (var check in checks) {
			if (isHitAllTargets) {
				particleManager.CreateCheckParticle (check [0], check [1], check [2], check [3], true);
			} else {
				particleManager.CreateCheckParticle (check [0], check [1], check [2], check [3], false);
			}
		}
	}
}
