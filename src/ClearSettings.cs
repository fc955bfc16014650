/// <summary>
/// Screenshot-mode flag; while set, packages ignore the plane.
/// </summary>
public class ClearSettings
{
    public static bool hasBeenInScreenieMode = false;
}
