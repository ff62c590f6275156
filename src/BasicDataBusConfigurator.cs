/*
 * On request, configures the sibling Canvas. With an XR device present, it renders in screen space
 * through the parent camera and shifts the background rect by offSetVR; otherwise it only turns on
 * pixel-perfect rendering.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.XR;

public class BasicDataBusConfigurator : MonoBehaviour
{
	public float planeDistance;

	Canvas canvas;

	private bool configured = false;

	public void ConfigureCanvas()
	{
		// The canvas is fetched in Start, so an earlier call leaves configured false and the
		// caller retries.
		if (canvas != null)
		{ 
			if (XRDevice.isPresent)
			{
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				canvas.planeDistance = planeDistance;
				canvas.pixelPerfect = true;
				canvas.worldCamera = GetComponentInParent<Camera>();
				configured = true;

				var rect = background.rect;
				rect.Set(background.rect.x, background.rect.y + offSetVR, background.rect.width, background.rect.height);
				background.rect = rect;
			}
			else
			{
				this.canvas.pixelPerfect = true;
				configured = true;
			}
		}
	}

	public float offSetVR;
	public RectTransform background;
	void Start ()
	{
		canvas = GetComponent<Canvas>();
	}

	public bool isConfigured()
	{
		return configured;
	}
}
