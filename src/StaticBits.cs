using UnityEngine;

/// <summary>
/// Store links: the more-games page and the rating page (placeholders).
/// </summary>
public class StaticBits
{
    public static string moreGamesURL = "https://example.com/moregames";
    public static string rateURL = "https://example.com/rate";

    public static void RateMe()
    {
        Application.OpenURL(rateURL);
    }
}
