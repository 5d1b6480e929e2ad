/*
 * Each frame copies the colour, stripe counts, filter texture and speed into the material and
 * draws the camera image through it.
 */
using UnityEngine;

public class ShaderEffect : MonoBehaviour {

	public Material mat;
	public Color color;
	public float verticalStripes;
	public float horizontalStripes;
	public Texture texture;
	public float speed;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		mat.SetColor("_MyColor", color);
		
		mat.SetTexture("_Filter", texture);

		mat.SetFloat("_Vertical", verticalStripes);
		mat.SetFloat("_Horizontal", horizontalStripes);

		mat.SetFloat("_Speed", speed);

		// Draws the source into the destination through mat's shader.
		Graphics.Blit(source, destination, mat);
	}
}
