using UnityEngine;

[System.Serializable]
public class PackageSave {
    /// <summary>
    /// One int per level, sized by Globals.numLevelsInPackage.
    /// </summary>
    public int[] levels = new int[Globals.numLevelsInPackage];
    public int test;
    public int playChess;
    /// <summary>
    /// Seconds left on the best full time trial.
    /// </summary>
    public int testTime;
}
