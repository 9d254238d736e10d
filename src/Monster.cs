/*
 * A monster moved by the game: MoveToCellComputer passes the move to Board.MoveCellObject, then
 * slides the sprite to the cell position of x and y as they stand after that call. Its sprite is
 * chosen by the monster index.
 */
using UnityEngine;
using System.Collections;

public class Monster : CellObject {

    public int monster;
    public static bool isEaten;
    public static GameObject pieceEaten; //piece that monster ate

    public void MoveToCellComputer(int newX, int newY)
    {
        Board.MoveCellObject(this, newX, newY);
        StartCoroutine(MoveToCellAnimation());
    }

    Vector3 animPos;

    IEnumerator MoveToCellAnimation(float speed = 2.5f)
    {
        // Order 3 draws the moving monster above objects at order 2; it returns to 2 on arrival.
        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 3;

        animPos = Board.GetCellPosition(x, y);

        while (this.transform.position != animPos)
        {
            float step = speed * Time.deltaTime; // calculate distance to move

            this.transform.position = Vector3.MoveTowards(this.transform.position, animPos, step);
            
            yield return null;
        }

        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 2;
    }

    public override void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = Sprites.GetMonster(monster);
    }

}
