/*
 * Base for board objects: Start lets the subclass pick its sprite through the overridable
 * ChangeSprite and then snaps the object to its stored cell. RemoveThis plays a death animation
 * before destroying the object.
 */
using UnityEngine;

public class CellObject : MonoBehaviour {

    public int x;
    public int y;
    public string color;

	// Use this for initialization
	void Start () {
        ChangeSprite();
        MoveToCell(x,y);
    }

    public void MoveToCell(int newX, int newY)
    {
        transform.position = Board.GetCellPosition(newX, newY);
    }

    /// <summary>
    /// Updates only the stored coordinates; the transform stays where it is until MoveToCell or an
    /// animation moves it.
    /// </summary>
    public void ChangePosition(int newX, int newY)
    {
        x = newX;
        y = newY;
    }

    public static void ChangeSprites()
    {
        GameObject[] pieces = GameObject.FindGameObjectsWithTag("Piece");
        foreach (GameObject piece in pieces)
        {
            piece.GetComponent<CellObject>().ChangeSprite();
        }
    }

    public virtual void ChangeSprite()
    {

    }

    public void RemoveThis()
    {
        gameObject.GetComponent<Animator>().SetBool("isAlive", false);
        GetComponent<BoxCollider2D>().enabled = false;
        // The collider is disabled first so the dying object gets no more mouse events during the
        // 0.75 second isAlive animation.
        Invoke("DestroyThis", 0.75f);
    }

    public void DestroyThis()
    {
        Destroy(this.gameObject);
    }
}
