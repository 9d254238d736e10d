using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Linq;

public static class Globals {

    public static int numVersion = 23;
    public static DateTime expireDate = new DateTime(2500, 6, 1);
    public static int[] starsForPieces = { 0, 200, 400, 600, 800, 1000 };
    public static int numLevelsInPackage = 25;
    public static int numPackagesInWorld = 10;
    public static int numWorlds = 8;
    public static int numWorld = 1;
    public static float boardCellSize = 1.585f;
    public static float boardX = 100;
    public static float boardY = 100;
    public static float guideX = -5.55f;
    public static float guideY = 6;
    public static Color guideColor = Color.blue;
    public static Dictionary<int,string> piecesAscii = new Dictionary<int, string>() { {66,"Bishop"}, {75,"King"}, {78,"Knight"}, {80,"Pawn"}, {81,"Queen"}, {82,"Rook"}, {98,"Bishop"}, {107,"King"}, {110,"Knight"}, {112,"Pawn"}, {113,"Queen"}, {114,"Rook"}};
    public static Dictionary<int,string> colorAscii = new Dictionary<int, string>() { {66,"White"}, {75,"White"}, {78,"White"}, {80,"White"}, {81,"White"}, {82,"White"}, {98,"Black"}, {107,"Black"}, {110,"Black"}, {112,"Black"}, {113,"Black"}, {114,"Black"}};
    public static int TimeTrialNumProblems = 10;
    public static float timeDelayAfterPosition = 4;
    public static string code = "<unlock-code>";
    public static float computerPieceAnimationSpeed = 4;
    public static string serverURL;
    
    public static int CalculateStars(float percents) {
        if (percents >= 1) {
            return 3;
        }
        if (percents >= 0.666) {
            return 2;
        }
        if (percents >= 0.333) {
            return 1;
        }
        return 0;
    }

    public static TextAsset translationsFile;
    public static Dictionary<string, string[]> dic;
    public static Dictionary<string, string[]> CreateDictionary() {
        var d = new Dictionary<string, string[]>();
        var lines = translationsFile.text.Replace("\r", string.Empty).Split('\n');

        for (int i = 0; i < lines.Length; i++) {
            var columns = lines[i].Replace("\\n","\n").Split('\t');
            if (columns[0] != string.Empty && columns[0][0] != '/') {
                {

                    d[columns[0]]
                        = new[] { columns[2], columns[1], columns[3], columns[4], columns[5], columns[6],columns[7],columns[8],columns[9],columns[10] };
                }
            }
        }

        return d;

    }

    internal static bool IsPackageFree(int numWorld, int num) {
        return num < GetNumFreePackagesInMap(numWorld);
    }

    internal static int GetNumFreePackagesInMap(int numWorld) {
        if (numWorld == 0) {
            return 2;
        }
        if (numWorld == 1) {
            return 1;
        }
        if (numWorld == 2) {
            return 0;
        }
        if (numWorld == 3) {
            return 0;
        }
        return 0;
    }

    public static void LoadAllText() {
        var allObjects =
            GameObject.FindGameObjectsWithTag("Text");
            foreach (var textObject in allObjects) {
                if (textObject.name.StartsWith("Text_")) {
                    LoadText(textObject);
                }
            
        }
        ChangeWorld(numWorld);
    }

    private static void ChangeWorld(int num) {
        foreach (var o in GameObject.FindGameObjectsWithTag("Space World")) {
            if (num == 1) {
                Enable(o);
            }
            else {
                Disable(o);
            }
        }
        foreach (var o in GameObject.FindGameObjectsWithTag("Water World")) {
            if (num == 2) {
                Enable(o);
            }
            else {
                Disable(o);
            }
        }
    }

    private static void Enable(GameObject o) {
        if (o.GetComponent((typeof (Image))) != null) {
            o.GetComponent<Image>().enabled = true;
        }
        if (o.GetComponent((typeof (Text))) != null) {
            o.GetComponent<Text>().enabled = true;
        }
        if (o.GetComponent((typeof (Renderer))) != null) {
            o.GetComponent<Renderer>().enabled = true;
        }
        foreach (Transform t in o.transform) {
            Enable(t.gameObject);
        }
    }
    private static void Disable(GameObject o) {
        if (o.GetComponent((typeof (Image))) != null) {
            o.GetComponent<Image>().enabled = false;
        }
        if (o.GetComponent((typeof (Text))) != null) {
            o.GetComponent<Text>().enabled = false;
        }
        if (o.GetComponent((typeof (Renderer))) != null) {
            o.GetComponent<Renderer>().enabled = false;
        }
        foreach (Transform t in o.transform) {
            Disable(t.gameObject);
        }
    }


    public static void LoadText(GameObject textObject) {
        if (dic.ContainsKey(textObject.name.Replace("Text_", string.Empty))) {
            try {
                var text = dic[textObject.name.Replace("Text_", string.Empty)][SaveLoad.savedUser.language];
                var font = Fonts.fonts[SaveLoad.savedUser.language];
               
                if (SaveLoad.savedUser.language == 0 || SaveLoad.savedUser.language == 9) {
                    text = ReverseString(text);
                }
                if (text.Length == 0) {
                    Debug.Log("No translation in current language, taking English text: "+textObject.name);
                    text = dic[textObject.name.Replace("Text_", string.Empty)][1];
                    font = Fonts.fonts[1];
                }
                textObject.GetComponent<Text>().text = text;
                textObject.GetComponent<Text>().font = font;
            }
            catch {
                Debug.Log("Fail to load translation for: "+textObject.name);
            }
          

        }
        else {
            Debug.Log("Dictionary doesn't contains " + textObject.name);
        }
    }

    public static string ReverseString(string s) {
        char[] arr = s.ToCharArray();
        Array.Reverse(arr);
        return new string(arr);
    }

    internal static int GetPieceValue(string piece) {
        switch (piece) {
            case "Pawn":
                return 1;
            case "Knight":
                return 3;
            case "Bishop":
                return 3;
            case "Rook":
                return 5;
            case "Queen":
                return 9;
            case "King":
                return 100;
            default:
                return 0;
        }
    }
}
