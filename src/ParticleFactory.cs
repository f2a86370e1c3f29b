using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ParticleFactory and ParticleType need to be extensible, so that new items can be added and
/// accessed without having to recompile. This version of ParticleFactory will pull in
/// game objects from a resources folder, so all game object names should be known at compile
/// time (although nothing else will have to be declared in the code).
/// Boost: increase the extensibility of ParticleType
///        remove the need for a resources file to be accessed at initialization time
/// </summary>
public partial class ParticleFactory : MonoBehaviour {
    
    private partial class ParticleInfo {
        public Stack<IParticle> particle_set;
        public ParticleType name;
        public string object_name;
        /// <summary>
        /// This is the total number of instances created for the type, both pooled and in use, and
        /// it never decreases. It is checked against max_particles.
        /// </summary>
        public int count;
        public int max_particles;
        public int start_particles;
        public GameObject particle_object;
        
        public ParticleInfo(ParticleType name, string object_name, int start_particles, int max_particles) {
            this.name = name;
            this.object_name = object_name;
            this.max_particles = max_particles;
            this.start_particles = start_particles;
        }
    }

    // Lookups from prefab name and from particle type to the particle info
    private static Dictionary<string, ParticleInfo> _ObjectName_to_Info;
    private static Dictionary<ParticleType, ParticleInfo> _ParticleName_to_Info;

    public static GameObject particleFolder;

    public static void Initialize() { 
        // This also re-runs whenever particleFolder is null. Each run rebuilds both dictionaries
        // and instantiates a fresh start set, and objects from an earlier run are no longer
        // tracked.
        if (_ObjectName_to_Info == null || particleFolder == null) {

            #region Populate Dictionaries
            _ParticleName_to_Info = new Dictionary<ParticleType, ParticleInfo>();
            // This must be assigned before CreateParticles runs. Otherwise CreateParticles' own
            // Initialize guard would recurse.
            _ObjectName_to_Info = new Dictionary<string, ParticleInfo>();
            
            // Dictionary.Add throws on a duplicate key, so each name and each ParticleType may
            // appear only once. The start counts sum to 4260 objects instantiated here.
            _ObjectName_to_Info.Add("obj_SparkBody", new ParticleInfo(ParticleType.SPARK_BODY, "obj_SparkBody", 50, 300));
            _ObjectName_to_Info.Add("obj_SparkTail", new ParticleInfo(ParticleType.SPARK_TAIL, "obj_SparkTail", 400, 750));
            _ObjectName_to_Info.Add("obj_BlastRock", new ParticleInfo(ParticleType.ROCK, "obj_BlastRock", 100, 250));
            _ObjectName_to_Info.Add("obj_WaterDrop", new ParticleInfo(ParticleType.WATER, "obj_WaterDrop", 700, 1000));
            _ObjectName_to_Info.Add("obj_GoreBody", new ParticleInfo(ParticleType.GORE_BODY, "obj_GoreBody", 10, 30));
            _ObjectName_to_Info.Add("obj_GoreTail", new ParticleInfo(ParticleType.GORE_TAIL, "obj_GoreTail", 100, 200));
            _ObjectName_to_Info.Add("obj_Bubble", new ParticleInfo(ParticleType.BUBBLE_EXTERIOR, "obj_Bubble", 300, 700));
            _ObjectName_to_Info.Add("obj_BubbleInterior", new ParticleInfo(ParticleType.BUBBLE_INTERIOR, "obj_BubbleInterior", 1000, 2000));
            _ObjectName_to_Info.Add("obj_VentSmoke", new ParticleInfo(ParticleType.VENT_SMOKE, "obj_VentSmoke", 500, 2000));
            _ObjectName_to_Info.Add("obj_VentEmber", new ParticleInfo(ParticleType.VENT_EMBER, "obj_VentEmber", 500, 2000));
            _ObjectName_to_Info.Add("obj_GoreTailInterior", new ParticleInfo(ParticleType.GORE_TAIL_INTERIOR, "obj_GoreTailInterior", 400, 1000));
            _ObjectName_to_Info.Add("obj_GoreProducer", new ParticleInfo(ParticleType.GORE_PRODUCER, "obj_GoreProducer", 200, 500));
            
            // This must run before the loop below, because CreateParticles needs each
            // particle_object. Resources.Load returns null for a name with no prefab in a
            // Resources folder.
            PullInGameObjects();
            
            foreach (var kv in _ObjectName_to_Info) {
                ParticleInfo info = kv.Value;
                _ParticleName_to_Info.Add(info.name, info);
                info.particle_set = CreateParticles(info.start_particles, info.particle_object);
                info.count = info.particle_set.Count;
            }

            #endregion
        }
    }



    
    public static IParticle GetParticle(Vector3 position, ParticleType particleType) {
        // Initialize the dictionaries if they haven't been initialized yet
        if (_ObjectName_to_Info == null) {
            Initialize();
        }

        // An unregistered type throws KeyNotFoundException.
        ParticleInfo info = _ParticleName_to_Info[particleType];
        
        Stack<IParticle> particle_stack = info.particle_set;
        IParticle retval;
        if (particle_stack.Count != 0) {
            retval = particle_stack.Pop();
        }
        // else we need to instantiate a new particle
        else if (info.count < info.max_particles) {
            GameObject instantiated = Object.Instantiate(_ParticleName_to_Info[particleType].particle_object);
            instantiated.SetActive(false);

            if (particleFolder != null) {
                instantiated.transform.parent = particleFolder.transform;
            }
            
            retval = instantiated.GetComponent<IParticle>();
            info.count++;
        }
        else {
            // At the cap, callers get null and must handle it.
            return null;
        }

        // now retval has something and needs to be set up
        retval.GetGameObject().transform.position = position;
        retval.Initialize();
        retval.GetGameObject().SetActive(true);

        return retval;

    }

    public static void AddParticle(IParticle script, ParticleType particleType) {
        if (_ObjectName_to_Info == null) {
            Initialize();
        }

        // Only active objects are pushed. Returning an already inactive particle a second time
        // does not add a duplicate to the pool. count is not decremented because the object still
        // exists.
        if (script.GetGameObject().activeSelf) {
            script.GetGameObject().SetActive(false);
            // The type must be the one the particle was taken as, or it lands in another type's
            // pool.
            Stack<IParticle> particle_stack = _ParticleName_to_Info[particleType].particle_set;
            particle_stack.Push(script);
        }
    }
    
    // PRE: num >= 0 AND obj != null
    private static Stack<IParticle> CreateParticles(int num, GameObject instantiated_obj) {
        if (_ObjectName_to_Info == null) {
            Initialize();
        }
        
        Stack<IParticle> new_stack = new Stack<IParticle>();
        for (int i = 0; i < num; i++) {
            GameObject new_go = Object.Instantiate(instantiated_obj);
            new_go.SetActive(false);

            if (particleFolder != null) {
                new_go.transform.parent = particleFolder.transform; 
            }
            
            // If the prefab lacks an IParticle component, null is pushed and later popped by
            // GetParticle.
            new_stack.Push(new_go.GetComponent<IParticle>());
        }
        return new_stack;
    }
    
    // POST: loads the prefab of every registered particle from the resources folder into its info
    private static void PullInGameObjects() {
        foreach (string name in _ObjectName_to_Info.Keys) {
            GameObject loaded_obj = Resources.Load<GameObject>(name);
            _ObjectName_to_Info[name].particle_object = loaded_obj;
        }
    }
}
