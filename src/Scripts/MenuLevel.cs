/*
 * Represents one level entry in the menu. It shows the stored best score and, on play, passes the
 * level file and tutorial flag to the Game scene through static fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLevel : MonoBehaviour
{
	public TextAsset levelFile;
    public bool showTutorial;
    public Text highscore;


    void Start()
	{
		// Returns 0 when the level has never been scored.
		highscore.text = PlayerPrefs.GetInt(levelFile.name).ToString();
	}

	public void OnClickPlay()
	{	
		// These are set before LoadScene so that the Game scene can read them when it loads.
		SceneDataPassing.showTutorial = showTutorial;
		SceneDataPassing.levelToLoad = levelFile;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
	}
}
