/*
 * Passes the camera's rendered image through material via Blit before it reaches the screen.
 */
using UnityEngine;

public class PostProcessEffect : MonoBehaviour
{
    public Material material;

    private void Awake()
    {
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, material);
    }

}
