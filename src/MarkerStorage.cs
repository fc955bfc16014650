/*
 * Holds a list of MarkerData entries, which starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkerStorage {

	public List<MarkerData> Data = new List<MarkerData>();
}
