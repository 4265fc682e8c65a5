/*
 * While the mouse is over the object, brightens each child renderer's material colour by adding
 * lightStrength to red, green and blue; on exit it restores the colours cached at start.
 */
using UnityEngine;

public class MovableObjectGlow : Script
{
    private Color[] originalColors;
    private Renderer[] renderers;

    public float lightStrength = 1;

    void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();
        originalColors = new Color[renderers.Length];
        for (int i = 0; i < originalColors.Length; i++)
        {
            originalColors[i] = renderers[i].material.color;
        }
    }

    void OnMouseOver()
    {
        for (int i = 0; i < originalColors.Length; i++)
        {
            // Adds to the cached original rather than the current colour, so repeated OnMouseOver
            // calls do not build up.
            renderers[i].material.color = originalColors[i] + new Color(lightStrength, lightStrength, lightStrength);
        }
    }

    void OnMouseExit()
    {
        for (int i = 0; i < originalColors.Length; i++)
        {
            renderers[i].material.color = originalColors[i];
        }
    }
}
