/*
 * Slides a container so that the active menu panel moves into view. Each frame the container moves
 * toward the negative of the active panel's local position, by at most speed times the frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
	public float speed;
	public Camera cameraWatch;
	public RectTransform container;
	public RectTransform activeMenu;

	//Menu prefab
	public RectTransform startMenu;
	public RectTransform levelMenu;
	public RectTransform creditsMenu;


	void Start()
	{
		SetActiveMenu(startMenu);
	}
	
	void Update()
	{
		// A panel at local (800, 0) sends the container to (-800, 0), which brings that panel to
		// the container's origin.
		Vector2 objective = -activeMenu.transform.localPosition;
		container.transform.localPosition = Vector2.MoveTowards(container.transform.localPosition, objective, speed * Time.deltaTime);
	}

	public void SetActiveMenu(RectTransform menu)
	{
		activeMenu = menu;
	}
}
