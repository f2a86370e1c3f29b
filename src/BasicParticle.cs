/*
 * Base for pooled sprite particles that move, spin, shrink and fade each frame, then hand
 * themselves back to a factory through the abstract AddParticleToFactory. A producer calls SetVars
 * to launch or relaunch a particle. The particle goes back to the factory when its lifetime
 * elapses, when it fades or shrinks to zero, or when the active scene changes. Subclasses supply
 * the setup and the actual return-to-pool step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract partial class BasicParticle : MonoBehaviour, IParticle
{
    [Header("Debug Values: Size and Alpha")]
    public float size;
    public float alpha;

    [Header("Debug Values: Angular Torque and Velocity")]
    public float torque;
    public float angularVel;

    [Header("Debug Values: Rate of shrink and disappear")]
    public float shrinkRate;
    public float disappearRate;

    private SpriteRenderer sr;
    public Vector2 velocity;
    private Vector2 force;
    private Vector3 pos;
    private Vector2 scale;
    protected abstract void InitializeParticle();
    protected abstract void AddParticleToFactory();

    protected BasicParticle()
    {
        // Defaults for a particle never given SetVars: full size and alpha, no motion, a slow fade
        // and no shrink.
        size = 1.0f;

        alpha = 1.0f;

        velocity = new Vector2(0.0f, 0.0f);
        force = new Vector2(0.0f, 0.0f);

        disappearRate = .01f;

        pos = new Vector3(0.0f, 0.0f, 0.0f);
        scale = new Vector2(0.0f, 0.0f);
    }

    //Setup initial values. Called by Factory.
    public void Initialize()
    {
        InitializeParticle();
    }

    public void AddToFactory()
    {
        AddParticleToFactory();
    }

    //Returns particle as GameObject
    public virtual GameObject GetGameObject()
    {
        // Unity's overloaded null check makes this return null once the object is destroyed.
        GameObject go = null;

        if (gameObject != null)
        {
            go = gameObject;
        }

        return go;
    }

    //Sets values of particle. Called by ParticleProducer.
    public void SetVars(float lifeTime,
                        float size,
                        Vector3 position,
                        float alpha,
                        float forceX,
                        float forceY,
                        float velX,
                        float velY,
                        float angularVel,
                        float torque,
                        float shrinkRate,
                        float disappearRate)
    {
        this.size = size;
        this.alpha = alpha;

        scale.x = size;
        scale.y = size;

        force.x = forceX;
        force.y = forceY;

        velocity.x = velX;
        velocity.y = velY;

        this.transform.position = position;

        this.angularVel = angularVel;
        this.torque = torque;

        this.shrinkRate = shrinkRate;
        this.disappearRate = disappearRate;

        // Cancelling first drops the lifetime timer left over from a previous use, so a reused
        // particle is not returned early.
        CancelInvoke();
        Invoke("AddToFactory", lifeTime);
    }

    public void SetVars(float lifeTime,
                        float size,
                        Vector3 position,
                        float alpha,
                        float velX,
                        float velY,
                        float angularVel,
                        float shrinkRate,
                        float disappearRate)
    {
        // Zero force and torque keep velocity and spin constant for the whole lifetime.
        SetVars(lifeTime,
                size,
                position,
                alpha,
                0.0f,
                0.0f,
                velX,
                velY,
                angularVel,
                0.0f,
                shrinkRate,
                disappearRate);
    }

    //Update
    private void Update()
    {
        ParticleUpdate();
    }

    //Overridable Update
    protected virtual void ParticleUpdate()
    {
        float dt = Time.deltaTime;

        //F = MA
        //We set mass to 1, so:
        //Force = Acceleration
        //Velocity is another vector that adds onto the position change
        velocity.x += force.x * dt;
        velocity.y += force.y * dt;

        angularVel += torque * dt;

        // pos.z stays at the constructor's 0, so each frame also moves the particle to z = 0,
        // whatever depth SetVars placed it at.
        pos.x = transform.position.x + velocity.x * dt;
        pos.y = transform.position.y + velocity.y * dt;

        size -= shrinkRate * dt;
        // Example: alpha 1 with a disappearRate of 0.5 reaches 0 after 2 seconds, which triggers
        // the return below.
        alpha -= disappearRate * dt;

        scale.x = size;
        scale.y = size;

        if (sr != null)
        {
            Color c = sr.color;
            sr.color = new Color(c.r, c.g, c.b, alpha);
        }

        // The transform is still written below in the same frame, after AddToFactory.
        if (alpha <= 0.0f || scale.x <= 0.0f || scale.y <= 0.0f)
        {
            AddToFactory();
        }

        transform.position = pos;
        transform.Rotate(0.0f, 0.0f, angularVel * dt);
        transform.localScale = scale;
    }

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();

        Initialize();

        // This is a static event, so the handler must be removed in OnDestroy or it would outlive
        // this object.
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
    }

    void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        AddToFactory();
    }

    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        CancelInvoke();
    }
}
