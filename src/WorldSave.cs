/*
 * Serializable save data with one PackageSave slot per package in the world.
 */
using UnityEngine;

[System.Serializable]
public class WorldSave  {
    public PackageSave[] packages = new PackageSave[Globals.numPackagesInWorld];
}
