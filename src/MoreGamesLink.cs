/*
 * Exposes the more-games URL held by StaticBits as a read-only static property.
 */
using UnityEngine;

public class MoreGamesLink : MonoBehaviour {
	public static string moreGamesURL{get{return(StaticBits.moreGamesURL);}}
}
