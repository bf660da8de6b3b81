/*
 * Plays an AudioSource through an extension call, skipping a null source.
 */
using UnityEngine;

public static class CDExtensionMethods
{
    public static void CDPlay(this AudioSource source)
    {
        if (source == null)
			return;

        source.Play();
    }
}
