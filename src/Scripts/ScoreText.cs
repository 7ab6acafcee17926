/*
 * Copies the game's current score into the UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{
	public Game game;
	public Text text;


	void Update()
	{
		text.text = game.score.ToString();
	}
}
