using UnityEngine;

/// <summary>
/// Holds quality settings as statics.
/// </summary>
public class Moo_Detect : MonoBehaviour
{
    static public bool isActive;
    static public int detailLevel, qualityLevel;

    static public Moo_Detect self;
  
    /// <summary>
    /// Sets the quality and detail level (0 the highest detail), and the world's objects pick their
    /// meshes again.
    /// </summary>
    static public void setQuality(int inVal, bool overrideShitShader = false, bool overrideDebugShader = false)
    {
        qualityLevel = inVal;
        detailLevel = inVal;
        CObjectManager.UpdateObjectQuality();
    }

}
