/*
 * Keeps fixed rings of pre-made, stopped particle effects of four kinds, so callers reuse them
 * instead of instantiating new ones. Init builds them all under one root object. Each
 * Get...Particles call advances that kind's index round-robin and returns the Transform, and the
 * matching GetActual... call returns the ParticleSystem at that same index. Callers take the
 * Transform first and then fetch its system. Calling GetActual first returns the slot last handed
 * out, or slot 0 before any Get.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;

public class ParticlesPool : MonoSingleton<ParticlesPool>
{
    public GameObject metalSparkAroundPrefab;

    public GameObject metalSparkParticlesPrefab;

    /// <summary>
    /// Index of the slot last handed out. It starts at 0, so the first Get returns slot 1, and slot
    /// 0 comes up only after the ring wraps.
    /// </summary>
    private int metalSparksAroundIndex;

    private int metalSparksIndex;

    /// <summary>
    /// Unparented object created by Init that holds every pooled instance.
    /// </summary>
    private Transform ParticlesPoolRoot;

    private int whiteSmokeIndex;

    public GameObject whiteSmokeParticlesPrefab;

    private int woodenSparkIndex;


    public GameObject woodenSparkParticlesPrefab;

    /// <summary>
    /// The Transform and ParticleSystem lists of each kind are filled in the same order, so one
    /// index names the same instance in both.
    /// </summary>
    private readonly List<Transform> metalSparkAroundParticles = new List<Transform>();

    private readonly List<ParticleSystem> metalSparksAroundParticleSystems = new List<ParticleSystem>();

    private readonly List<Transform> metalSparksParticles = new List<Transform>();

    private readonly List<ParticleSystem> metalSparksParticleSystems = new List<ParticleSystem>();

    private readonly List<Transform> whiteSmokeParticles = new List<Transform>();

    private readonly List<ParticleSystem> whiteSmokeParticleSystems = new List<ParticleSystem>();

    private readonly List<Transform> woodenSparkParticles = new List<Transform>();

    private readonly List<ParticleSystem> woodenSparkParticleSystems = new List<ParticleSystem>();

    /// <summary>
    /// Builds 10 metal sparks, 5 metal sparks around, 10 white smoke and 10 wooden sparks. Each
    /// prefab's root object must carry a ParticleSystem, and each instance is stopped as soon as it
    /// is created.
    /// </summary>
    public override void Init()
    {
        ParticlesPoolRoot = new GameObject().transform;
        ParticlesPoolRoot.name = "ParticlesPool";

        //metal sparks
        for (int i = 0; i < 10; i++)
        {
            GameObject tmpObj = (GameObject) Instantiate(metalSparkParticlesPrefab);
            Transform tmpParticle = tmpObj.transform;
            tmpParticle.parent = ParticlesPoolRoot;
            metalSparksParticles.Add(tmpParticle);
            ParticleSystem tmpParticleSystem = tmpObj.GetComponent<ParticleSystem>();
            tmpParticleSystem.Stop();
            metalSparksParticleSystems.Add(tmpParticleSystem);
        }

        //metal sparks around
        for (int i = 0; i < 5; i++)
        {
            GameObject tmpObj = (GameObject)Instantiate(metalSparkAroundPrefab);
            Transform tmpParticle = tmpObj.transform;
            tmpParticle.parent = ParticlesPoolRoot;
            metalSparkAroundParticles.Add(tmpParticle);
            ParticleSystem tmpParticleSystem = tmpObj.GetComponent<ParticleSystem>();
            tmpParticleSystem.Stop();
            metalSparksAroundParticleSystems.Add(tmpParticleSystem);
        }

        //white smoke
        for (int i = 0; i < 10; i++)
        {
            GameObject tmpObj = (GameObject)Instantiate(whiteSmokeParticlesPrefab);
            Transform tmpParticle = tmpObj.transform;
            tmpParticle.parent = ParticlesPoolRoot;
            whiteSmokeParticles.Add(tmpParticle);
            ParticleSystem tmpParticleSystem = tmpObj.GetComponent<ParticleSystem>();
            tmpParticleSystem.Stop();
            whiteSmokeParticleSystems.Add(tmpParticleSystem);
        }

        //wooden spark
        for (int i = 0; i < 10; i++)
        {
            GameObject tmpObj = (GameObject) Instantiate(woodenSparkParticlesPrefab);
            Transform tmpParticle = tmpObj.transform;
            tmpParticle.parent = ParticlesPoolRoot;
            woodenSparkParticles.Add(tmpParticle);
            ParticleSystem tmpParticleSystem = tmpObj.GetComponent<ParticleSystem>();
            tmpParticleSystem.Stop();
            woodenSparkParticleSystems.Add(tmpParticleSystem);
        }
    }

    public Transform GetMetalSparksParticles()
    {
        // Increment, then wrap. With 10 items, index 9 becomes 10 and resets to 0.
        if (++metalSparksIndex >= metalSparksParticles.Count)
        {
            metalSparksIndex = 0;
        }

        return metalSparksParticles[metalSparksIndex];
    }

    public Transform GetWhiteSmokeParticles()
    {
        if (++whiteSmokeIndex >= whiteSmokeParticles.Count)
        {
            whiteSmokeIndex = 0;
        }

        return whiteSmokeParticles[whiteSmokeIndex];
    }

    public Transform GetMetalSparksAroundParticles()
    {
        // This ring has 5 items, so index 4 wraps to 0.
        if (++metalSparksAroundIndex >= metalSparkAroundParticles.Count)
        {
            metalSparksAroundIndex = 0;
        }

        return metalSparkAroundParticles[metalSparksAroundIndex];
    }

    public Transform GetWoodenSparksParticles()
    {
        if (++woodenSparkIndex >= woodenSparkParticles.Count)
        {
            woodenSparkIndex = 0;
        }

        return woodenSparkParticles[woodenSparkIndex];
    }

    /// <summary>
    /// Doesn't advance the index. It returns the system of the slot last returned by
    /// GetMetalSparksParticles.
    /// </summary>
    public ParticleSystem GetActualMetalSparksParticleSystem()
    {
        return metalSparksParticleSystems[metalSparksIndex];
    }

    public ParticleSystem GetActualMetalSparksAroundParticleSystem()
    {
        return metalSparksAroundParticleSystems[metalSparksAroundIndex];
    }

    public ParticleSystem GetActualWhiteSmokeParticleSystem()
    {
        return whiteSmokeParticleSystems[whiteSmokeIndex];
    }

    public ParticleSystem GetActualWoodenSparkParticleSystem()
    {
        return woodenSparkParticleSystems[woodenSparkIndex];
    }
}
