// Stand-in for the bl_Loading plug-in's loading spinner: state only, nothing is drawn.
using UnityEngine;

public class bl_Loading : MonoBehaviour
{
    /// <summary>Whether a loading is shown.</summary>
    public static bool Loading;

    public Color color = Color.white;
}
