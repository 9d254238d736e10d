/*
 * Shows the current target square of the coordinates drill in a UI Text, as chess notation
 * localized by language.
 */
using UnityEngine;
using UnityEngine.UI;
public class CoordinatesText : MonoBehaviour
{
    static CoordinatesText instance;
    private void Awake()
    {
        instance = this;
    }
    public static void Show()
    {
        instance.GetComponent<Text>().enabled = true;
        instance.GetComponent<Text>().text = string.Empty;
    }
    /// <summary>
    /// The column maps to a–h and the row to 8 - row, so row 7, column 6 gives g and 1. The letter
    /// is localized via Globals.dic, and languages 0 and 9 get the whole text reversed.
    /// </summary>
    public static void Set(int row, int column)
    {
        char[] chars = new[] { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h' };
        int realRow = 8 - row;
        char realCol = chars[column];
        string text = Globals.dic[realCol.ToString()][SaveLoad.savedUser.language] + realRow;
        Font newFont = Fonts.fonts[SaveLoad.savedUser.language];
        if (SaveLoad.savedUser.language == 0 || SaveLoad.savedUser.language == 9)
        {
            text = Globals.ReverseString(text);
        }
        instance.GetComponent<Text>().text = text;
        instance.GetComponent<Text>().font = newFont;
    }
}
