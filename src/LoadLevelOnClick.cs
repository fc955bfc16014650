/*
 * Loads the scene named by levelName when NGUI sends OnClick to this object; a null or empty name
 * does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Simple example script of how a button can be used to load a new scene.
/// </summary>

[AddComponentMenu("NGUI/Examples/Load Level On Click")]
public class LoadLevelOnClick : MonoBehaviour
{
	public string levelName;

	void OnClick ()
	{
        if (!string.IsNullOrEmpty(levelName)) SceneManager.LoadScene(levelName); 
	}
}
