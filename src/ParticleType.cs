using UnityEngine;

/// <summary>
/// The ParticleType class must be extensible, so that all you must do is create a new
/// prefab with the same name, add a new static variable with the same name, and then add 
/// a mapping between the two names within the ParticleFactory.
/// Currently this class works because it is considered a 'sealed' class, so no one can
/// be added to defining asserting our ownership over the declared defined class.
/// 
/// If the fields were static then this would mean only one instance of ParticleType existed
/// for a prefab name, which would keep this class from being able to be extended by another
/// program not defined in this file.
/// If the fields were non-static then we couldn't reliably guarantee that the name is
/// constant across the fields. 
/// 
/// Boost: make a static constructor that makes all the names constant while redefining the
///        program to be prefab_name non-static.
/// </summary>
public sealed class ParticleType {

	/// <summary>
	/// Public so that further particle types can be made. The string must match the prefab name.
	/// </summary>
	public ParticleType(string val) {
		_value = val;
	}

	/// <summary>
	/// Set only by the constructor, so value never changes after creation.
	/// </summary>
	private string _value { get; set; }
	/// <summary>
	/// No Equals override exists, so two instances compare by reference, not by this name.
	/// </summary>
	public string value {
		get { return _value; }
	}

    /// <summary>
    /// Static fields are initialized once, and each property always returns that same instance.
    /// </summary>
    private static ParticleType _SPARK_BODY = new ParticleType("SparkBehavior");
    public static ParticleType SPARK_BODY {
        get { return _SPARK_BODY; }
    }

    private static ParticleType _SPARK_TAIL = new ParticleType("SparkTailBehavior");
    public static ParticleType SPARK_TAIL {
        get { return _SPARK_TAIL; }
    }

    private static ParticleType _ROCK = new ParticleType("BlastRockBehaviour");
    public static ParticleType ROCK {
        get { return _ROCK; }
    }

    private static ParticleType _WATER = new ParticleType("WaterDropBehavior");
    public static ParticleType WATER {
        get { return _WATER; }
    }

    private static ParticleType _GORE_BODY = new ParticleType("GoreBodyBehavior");
    public static ParticleType GORE_BODY {
        get { return _GORE_BODY; }
    }

    private static ParticleType _GORE_TAIL = new ParticleType("GoreTailBehavior");
    public static ParticleType GORE_TAIL {
        get { return _GORE_TAIL; }
    }

    private static ParticleType _BUBBLE_INTERIOR = new ParticleType("BubbleBehavior");
    public static ParticleType BUBBLE_INTERIOR {
        get { return _BUBBLE_INTERIOR; }
    }
    
    /// <summary>
    /// Shares its name with BUBBLE_INTERIOR but is a separate instance, so the two differ by
    /// reference while naming the same prefab.
    /// </summary>
    private static ParticleType _BUBBLE_EXTERIOR = new ParticleType("BubbleBehavior");
    public static ParticleType BUBBLE_EXTERIOR {
        get { return _BUBBLE_EXTERIOR; }
    }

    private static ParticleType _VENT_SMOKE = new ParticleType("VentSmokeBehavior");
    public static ParticleType VENT_SMOKE {
        get { return _VENT_SMOKE; }
    }

    private static ParticleType _VENT_EMBER = new ParticleType("VentEmberBehavior");
    public static ParticleType VENT_EMBER {
        get { return _VENT_EMBER; }
    }

    private static ParticleType _GORE_TAIL_INTERIOR = new ParticleType("GoreTailInteriorBehavior");
    public static ParticleType GORE_TAIL_INTERIOR {
        get { return _GORE_TAIL_INTERIOR; }
    }

    private static ParticleType _GORE_PRODUCER = new ParticleType("GoreProducerBehavior");
    public static ParticleType GORE_PRODUCER {
        get { return _GORE_PRODUCER; }
    }
}
