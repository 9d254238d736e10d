/*
 * A board item whose sprite is chosen by its item name; a Cup also gets a particle effect parented
 * to it, so the effect follows the item.
 */
using UnityEngine;


public class Item : CellObject
{
    public string item;
    public GameObject cupParticle;
    public override void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = Sprites.GetItem(item);
        if(item == "Cup")
        {
            GameObject cup = Instantiate(cupParticle, transform.position, transform.rotation);
            cup.transform.parent = this.transform;
        }
    }
}
