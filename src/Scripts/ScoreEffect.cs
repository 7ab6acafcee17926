/*
 * Shows a "+score" label that destroys its own object timeBeforeDisappear seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreEffect : MonoBehaviour
{
	public Text text;
	Animator animator;
	public float timeBeforeDisappear;


	public void Init(int score)
	{
		text.text = "+"+score;
		animator = GetComponent<Animator>();
	}

	public void Start()
	{
		// Invoke calls Remove by its name as a string, so renaming Remove would silently stop the
		// removal.
		Invoke("Remove", timeBeforeDisappear);
	}

	public void Remove()
	{
		Destroy(gameObject);
	}
}
