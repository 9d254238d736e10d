/*
 * Collects ten inspector-assigned fonts into a static array in Awake, so other code can pick one
 * by index 0 to 9.
 */
using UnityEngine;

public class Fonts : MonoBehaviour {

    public Font font0;
    public Font font1;
    public Font font2;
    public Font font3;
    public Font font4;
    public Font font5;
    public Font font6;
    public Font font7;
    public Font font8;
    public Font font9;

    public static Font[] fonts;
    
    void Awake () {
        fonts = new[] { font0, font1, font2, font3, font4, font5, font6, font7, font8, font9 };
    }
}
