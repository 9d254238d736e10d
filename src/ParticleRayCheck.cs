/*
 * Plays a ray effect between cell (x, y) and cell (newX, newY) and keeps Game.piecesActive false
 * while it lives; after a quarter second it removes the far cell's object or, outside time trials,
 * blinks the piece there, then re-enables pieces and destroys itself once its first particle
 * system stops.
 */
using UnityEngine;

public class ParticleRayCheck : MonoBehaviour {
    public bool isTarget;
    public int x;
    public int y;
    public int newX;
    public int newY;
    public GameObject bolt;
    public GameObject text;
    float timeLeft = .25f;
    bool effectPlayed;

	// Use this for initialization
	void Start () {
        Game.piecesActive = false;
        Sounds.instance.Play(Sounds.instance.checkSound);

        float angle;
        // Both branches take the vector from the lower-x cell to the higher-x cell, so the
        // unsigned angle does not depend on which end is the source.
        if (x >= newX)
            angle = Vector2.Angle(new Vector2(0, 1),
                Board.GetCellPosition(x, y) - Board.GetCellPosition(newX, newY));
        else angle = Vector2.Angle(new Vector2(0, 1),
                Board.GetCellPosition(newX, newY) - Board.GetCellPosition(x, y));
        angle *= Mathf.Deg2Rad;

        float originalStartSize = bolt.GetComponent<ParticleSystem>().startSize;

        float distanceStart = Vector2.Distance(Board.GetCellPosition(newX, newY), Board.GetCellPosition(x, y));
        bolt.GetComponent<ParticleSystem>().startSize = distanceStart;
        
        bolt.GetComponent<ParticleSystem>().startRotation += angle;
        // Scales this system by the bolt's ratio: with an original size of 1 and a distance of 3,
        // it triples.
        GetComponent<ParticleSystem>().startSize *= distanceStart / originalStartSize;
        
        
        GetComponent<ParticleSystem>().Play();
	}
	
	// Update is called once per frame
	void Update () {
        Game.piecesActive = false;
        timeLeft -= Time.deltaTime;
        // effectPlayed keeps the removal or blink to a single run.
        if (!effectPlayed && timeLeft < 0) {
            effectPlayed = true;
            if (isTarget) {
                if (Board.boardArray[newX, newY] != null)
                    Board.RemoveCellObject(newX, newY);
            } else if (Board.boardArray[newX, newY] != null && Game.mode != "TimeTrial"
                       && Board.boardArray[newX, newY] && Board.boardArray[newX, newY].GetComponent<Piece>())
                Board.boardArray[newX, newY].GetComponent<Piece>().Blink(1f);
       }
       
        if (gameObject.GetComponentsInChildren<ParticleSystem>()[0].isStopped) {
            Game.piecesActive = true;
            Destroy(gameObject);
        }
    }
}
