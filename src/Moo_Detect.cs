using UnityEngine;

/// <summary>
/// Holds quality settings as statics; setQuality has no effect.
/// </summary>
public class Moo_Detect : MonoBehaviour
{
    static public bool isActive;
    static public int detailLevel, qualityLevel;

    static public Moo_Detect self;
  
    static public void setQuality(int inVal, bool overrideShitShader = false, bool overrideDebugShader = false)
    {
    }

}
