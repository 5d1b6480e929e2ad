/*
 * Builds a material from the shader and textures, then passes every camera frame through it. Each
 * listed event opens a window just over duration seconds long. During that window the shader's X
 * and Y offsets get random values scaled by lerpinIntensity; after it they are zero.
 */
using DG.Tweening;
 using System;
 using System.Collections;
 using System.Collections.Generic;
 using UnityEngine;
 
[Serializable]
public class NamedTexture
{
	public string textureName;
	public Texture2D texture;
}

[Serializable]
public class PostProcessingEffect
{
	public Shader shader;
	[HideInInspector]
	public Material material;
	public NamedTexture[] textures;
}

public class CameraEffects : MonoBehaviour 
{
	public List<EventName> triggerEvents = new List<EventName>();
	public PostProcessingEffect effect;
	public float lerpinIntensity;
	bool canTrigger = false;
	[Range(0.001f, 0.2f)]
	public float intensity;
	public float duration;

	void Awake()
	{
		effect.material = new Material(effect.shader);

		// If no textures currently exists, don't fill
		if (effect.textures.Length > 0)
		{
			for (int i = 0; i < effect.textures.Length; i++)
			{
				NamedTexture namedTexture = effect.textures[i];
				// Each entry binds its texture to the shader property named by textureName.
				effect.material.SetTexture(namedTexture.textureName, namedTexture.texture);
			}
		}
	}

	void Start () 
	{
		if (triggerEvents.Count > 0)
		{
			foreach (var ev in triggerEvents)
			{
				EventManager.StartListening(ev, Trigger);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void Trigger(object[] parameters)
	{
		canTrigger = true;
		// A new trigger restarts the window, so an earlier timer can't close it early.
		StopAllCoroutines();
		StartCoroutine(wait());
	}

	IEnumerator wait()
	{
		yield return new WaitForSeconds(duration + 0.1f);
		canTrigger = false;
		effect.material.SetFloat("_OffsetX", 0);
		effect.material.SetFloat("_OffsetY", 0);
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest) 
	{	
		if (canTrigger)
		{
			DOTween.To(() => lerpinIntensity, x => lerpinIntensity = x, intensity, duration);
			// Random.Range(-1f, 1f) is drawn per axis, so with lerpinIntensity 0.1 each offset
			// lands between -0.1 and 0.1.
			effect.material.SetFloat("_OffsetX", UnityEngine.Random.Range(-1f, 1f) * lerpinIntensity);
			effect.material.SetFloat("_OffsetY", UnityEngine.Random.Range(-1f, 1f) * lerpinIntensity);
		}
		// The image is drawn through the material every frame; the offsets are back to zero once
		// the window closes.
		Graphics.Blit (src, dest, effect.material);
	}

	void OnDestroy()
	{
		if (triggerEvents.Count > 0)
		{
			foreach (var ev in triggerEvents)
			{
				EventManager.StopListening(ev, Trigger);
			}
		}
	}
}
