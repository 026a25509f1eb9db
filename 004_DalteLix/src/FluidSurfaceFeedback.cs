/*
 * Plays particle feedback at a fluid surface: a two-layer splash with bubbles just below it, and a
 * tilted swim trail. init caches each splash and swim system as a root plus its first child, and
 * the main and emission modules of both splash layers and the bubbles. TriggerSplashEffect can
 * then retune speed, size and burst counts by index. Each trigger stops its systems, moves them
 * and shares one fresh seed when the root has no live particles. It then plays them again and
 * raises OnSplashEffect or OnSwimEffect with the position. init must run before any trigger or
 * injectMaterial.
 */
using System;
using UnityEngine;

public class FluidSurfaceFeedback : MonoBehaviour
{
    [Header("surface.particles")]
    public ParticleSystem bubblesSpawner;
    public ParticleSystem splashSpawner;
    public ParticleSystem swimParticles;

    /// <summary>
    /// Slot 0 is the assigned root system and slot 1 its first child; swimParticlesComponents uses
    /// the same layout.
    /// </summary>
    public ParticleSystem[] splashSpawners;
    public ParticleSystem[] swimParticlesComponents;
    /// <summary>
    /// Indices 0 and 1 are the two splash layers and index 2 the bubbles, matching the hard-coded
    /// indices in TriggerSplashEffect.
    /// </summary>
    private ParticleSystem.MainModule[] particlesMainModules;
    private ParticleSystem.EmissionModule[] particlesEmissionModules;

    public event EventHandler<Vector3> OnSplashEffect;
    public event EventHandler<Vector3> OnSwimEffect;

    /// <summary>
    /// init needs all three systems assigned, and GetChild(0) throws unless splashSpawner and
    /// swimParticles each have a child.
    /// </summary>
    private void OnValidate()
    {
        init();
    }

    private void Awake()
    {
        init();
    }

    /// <summary>
    /// Module structs are handles to their systems, so writing fields on these cached copies
    /// changes the live systems.
    /// </summary>
    private void init()
    {
        // Cache the components to avoid expensive GetComponent calls per frame
        splashSpawners = new ParticleSystem[] {
            splashSpawner,
            splashSpawner.transform.GetChild(0).GetComponent<ParticleSystem>()
        };

        swimParticlesComponents = new ParticleSystem[] {
            swimParticles,
            swimParticles.transform.GetChild(0).GetComponent<ParticleSystem>()
        };

        particlesMainModules = new ParticleSystem.MainModule[] {
            splashSpawners[0].main,
            splashSpawners[1].main,
            bubblesSpawner.main
        };

        particlesEmissionModules = new ParticleSystem.EmissionModule[] {
            splashSpawners[0].emission,
            splashSpawners[1].emission,
            bubblesSpawner.emission
        };
    }

    /// <summary>
    /// GetComponentsInChildren includes the root itself, so every renderer in both splash layers
    /// and both swim layers gets mat as its main and trail material.
    /// </summary>
    public void injectMaterial(Material mat)
    {
        // Apply to all trail renderers or child components if needed
        foreach (var comp in splashSpawners[0].GetComponentsInChildren<ParticleSystemRenderer>())
        {
            comp.material = comp.trailMaterial = mat;
        }
        foreach (var comp in swimParticlesComponents[0].GetComponentsInChildren<ParticleSystemRenderer>())
        {
            comp.material = comp.trailMaterial = mat;
        }
    }

    /// <summary>
    /// Reading .material gives the bubbles' renderer its own material instance before _SurfaceY is
    /// set.
    /// </summary>
    public void setSurfaceY(float y)
    {
        bubblesSpawner.GetComponent<Renderer>().material.SetFloat("_SurfaceY", y);
    }

    public void TriggerSplashEffect(Vector3 pos, float vel)
    {
        // Speeds under 0.1 in magnitude produce no effect at all, from just above -0.1 up to just
        // below 0.1.
        if (vel < 0 && vel > -0.1f) return;
        if (vel >= 0 && vel < 0.1f) return;
        // Rising speeds are scaled twice (×2.25) and falling ones once (×1.5), then turned into a
        // magnitude capped at 5: vel 2 gives 4.5, vel -2 gives 3.
        if (vel > 0) vel *= 1.5f;
        vel *= 1.5f;

        vel = Mathf.Abs(vel);
        vel = Mathf.Clamp(vel, 0, 5);

        uint seed = (uint)UnityEngine.Random.Range(0, 999999999);

        for (int i = 0; i < 2; i++)
        {
            splashSpawners[i].Stop();
            splashSpawners[i].transform.position = pos;

            // Start speed grows linearly with the scaled speed: at 3 it ranges from 51 to 96.
            particlesMainModules[i].startSpeed = new ParticleSystem.MinMaxCurve(vel * 17f, vel * 32);
            // Lerp gives 0.86 for i = 0 and 1 for i = 1, so the root layer's particles are 86% the
            // size of the child layer's.
            particlesMainModules[i].startSize = new ParticleSystem.MinMaxCurve(vel * 1.25f * Mathf.Lerp(0.86f, 1f, i), vel * 2.5f * Mathf.Lerp(0.86f, 1f, i));
            // Burst counts are cast to short: a speed of 3 emits 9 to 21 particles, the capped 5
            // emits 15 to 35.
            particlesEmissionModules[i].SetBurst(0, new ParticleSystem.Burst(0, (short)(vel * 3), (short)(vel * 7f)));

            // Both layers check the root's count. When they reseed, both get the same seed. Stop
            // comes first because a playing system's seed cannot be changed.
            if (splashSpawner.particleCount == 0)
            {
                splashSpawners[i].randomSeed = seed;
            }
            splashSpawners[i].Play();
        }

        OnSplashEffect?.Invoke(this, pos);

        bubblesSpawner.Stop();
        // Bubbles start half a unit below the impact point.
        bubblesSpawner.transform.position = pos + Vector3.down * 0.5f;
        particlesMainModules[2].startSpeed = new ParticleSystem.MinMaxCurve(vel * 3f, vel * 5);
        // The bubble burst count is random between 1.5 and 3.5.
        particlesEmissionModules[2].SetBurst(0, new ParticleSystem.Burst(0, (UnityEngine.Random.value + .5f) * 3));
        bubblesSpawner.Play();
    }

    public void TriggerSwimEffect(Vector3 pos, Vector2 vel)
    {
        swimParticles.transform.position = pos;
        // The trail tilts +45° about z for rightward motion and -45° otherwise, including zero
        // horizontal speed.
        if (vel.x > 0)
            swimParticles.transform.eulerAngles = Vector3.forward * 45f;
        else
            swimParticles.transform.eulerAngles = Vector3.forward * -45f;

        uint seed = (uint)UnityEngine.Random.Range(0, 999999999);

        for (int i = 0; i < 2; i++)
        {
            swimParticlesComponents[i].Stop();

            if (swimParticles.particleCount == 0)
            {
                swimParticlesComponents[i].randomSeed = seed;
            }
            swimParticlesComponents[i].Play();
        }

        OnSwimEffect?.Invoke(this, pos);
    }
}
