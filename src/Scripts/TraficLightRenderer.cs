/*
 * Shows the green light while the trafic light's tile side is open and the red light otherwise. It
 * rechecks every frame, so a change from any caller shows up.
 */
using UnityEngine;

[RequireComponent(typeof(TraficLight))]
public class TraficLightRenderer : MonoBehaviour
{
	TraficLight traficLight;
	public SpriteRenderer redLight;
	public SpriteRenderer greenLight;


	void Awake()
	{
		traficLight = GetComponent<TraficLight>();
	}

	void Update()
	{
		greenLight.enabled = traficLight.IsSideOpen();
		// Red is always the inverse of green, so exactly one light is visible.
		redLight.enabled = !greenLight.enabled;
	}
}
