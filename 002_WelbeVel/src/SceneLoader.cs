/*
 * Keeps one loader alive across scene changes and starts asynchronous loads of a scene list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	public static SceneLoader Instance;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(Instance);
	}
	
	public void LoadScenes(string[] _scenes, bool _loadFirstSceneAdditive = false)
	{
		// Only the first scene can replace the loaded scenes; all the others are always added.
		SceneManager.LoadSceneAsync(_scenes[0], _loadFirstSceneAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);

		for (int i = 1; i < _scenes.Length; i++)
		{
			SceneManager.LoadSceneAsync(_scenes[i], LoadSceneMode.Additive);
		}
	}
}
