/*
 * Switches every child Image between an on sprite and an off sprite and toggles their visibility;
 * the lights are gathered once in Awake and start hidden.
 */
using UnityEngine;
using UnityEngine.UI;



public class JackpotLightsController : MonoBehaviour
{
	public Sprite offLight, onLight;
	
	Image[] lights;

	void Awake()
	{
		// GetComponentsInChildren also returns an Image on this object itself, if it has one.
		lights = transform.GetComponentsInChildren<Image>();
		HideLights();
	}
	
	public void FlipLights(bool lit)
	{
		Sprite newLight;
		
		if (lit)
			newLight = onLight;
		else
			newLight = offLight;
		
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].sprite = newLight;
		}
	}
	
	public void ShowLights()
	{
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = true;
		}
	}
	
	public void HideLights()
	{
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = false;
		}
	}
}
