/*
 * Turns off emission on every child particle system when the object is enabled, then turns
 * emission back on and restarts all of them one frame later from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    private ParticleSystem[] systems;

    void OnEnable()
    {
        systems = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem ps in systems)
        {
            ParticleSystem.EmissionModule emission = ps.emission;
            emission.enabled = false;
        }

        // The systems array filled above is reused there.
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        // Yielding null delays by one frame.
        yield return null;

        foreach (ParticleSystem ps in systems)
        {
            ParticleSystem.EmissionModule emission = ps.emission;
            emission.enabled = true;
            ps.Play(true);
        }
    }
}
