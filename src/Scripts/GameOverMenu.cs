/*
 * Stores the best score for the played level in PlayerPrefs, keyed by the level file's name, and
 * shows both the current and best scores. Its buttons reload either the Menu scene or the Game
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverMenu : MonoBehaviour
{
	public Game game;
	public Text score;
	public Text highscore;
	bool newHighscore;


	void Start()
	{
		// GetInt returns 0 when nothing is stored under this key, so any positive first score
		// becomes the best score.
		int bestScore = PlayerPrefs.GetInt(game.map.levelFile.name);
		if(game.score > bestScore)
		{
			bestScore = game.score;
			newHighscore = true;
		}
		// The value is written back even when it is unchanged.
		PlayerPrefs.SetInt(game.map.levelFile.name, bestScore);

		highscore.text = bestScore.ToString();
		score.text = game.score.ToString();
	}

	public void GoBackToLevelMenu()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
	}

	public void RestartLevel()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
	}
}
