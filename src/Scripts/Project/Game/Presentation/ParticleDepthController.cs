/*
 * Sets this object's particle material to render queue 3016 on start.
 */
using UnityEngine;

public class ParticleDepthController : MonoBehaviour
{
    ParticleSystemRenderer pRenderer;

    void Start()
    {
        pRenderer = GetComponent<ParticleSystemRenderer>();
        pRenderer.material.renderQueue = 3016;
    }
}
