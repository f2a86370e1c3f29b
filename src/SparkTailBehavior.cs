/*
 * Pooled tail particle left behind by sparks. When one is fetched, SetScaleAndAlpha copies the
 * spark's current scale and color and derives per-step color deltas. Each FixedUpdate then shrinks
 * it by d_scale, fades it by d_alpha and shifts its color toward the destination, and it returns
 * itself to the factory once scale or alpha reaches zero. Initialize, run from Start, places it
 * under the "Particle effects" object if it has no parent.
 */
using UnityEngine;

public partial class SparkTailBehavior : MonoBehaviour, IParticle {
    public float d_scale;
    public float d_alpha;
    private SpriteRenderer sr;
    private Color tempColor;
    private float dr;
    private float dg;
    private float db;
    private float destR;
    private float destG;
    private float destB;
    private Vector3 tempScale;
    

    /// <summary>
    /// Field defaults are set here; destB keeps its zero default.
    /// </summary>
    public SparkTailBehavior() {
        this.d_scale = .035f;
        this.d_alpha = .03f;
        this.tempScale = new Vector3();
        this.destR = (160.0f / 255.0f);
        this.destG = (41.0f / 255.0f);
    }
    void Start()
    {
        Initialize();
    }
    public void Initialize() {
        
        sr = GetComponent<SpriteRenderer>();
        if(transform.parent == null)
        {
            GameObject go = GameObject.Find("Particle effects");
            this.transform.parent=go.transform;
        }
        tempColor.r = 1.0f;
        tempColor.g = 1.0f;
        tempColor.b = 1.0f;
        sr.color = tempColor;
        SetDeltaColor(sr.color.a,transform.localScale.x );


    }
    public void AddToFactory()
    {
        ParticleFactory.AddParticle(this, ParticleType.SPARK_TAIL);
    }
    public void SetScaleAndAlpha(float scale,Color c)
    {
        tempScale.x = scale;
        tempScale.y = scale;
        transform.localScale = tempScale;
        tempColor.r = c.r;
        tempColor.g = c.g;
        tempColor.b = c.b;
        tempColor.a = c.a;
        sr.color = c;
        SetDeltaColor(scale, tempColor.a);
    }
    void SetDeltaColor( float scale, float alpha)
    {
        

        int num_partciles = (int)(Mathf.Min(alpha / d_alpha, scale / d_scale));
        // Uses 1.6 rather than the spark's 1.5: scale 0.5 and alpha 1 give min(33, 14) = 14, then
        // 8 steps.
        num_partciles =(int)(num_partciles/1.6f);
        dr = (tempColor.r - destR) / num_partciles;
        dg = (tempColor.g - destG) / num_partciles;
        db = (tempColor.b - destB) / num_partciles;
    }
   
    void FixedUpdate() {
        
        if (transform.localScale.x <= 0 || tempColor.a <= 0)
        {
            AddToFactory();
            return;
        }

        tempScale.x -= d_scale;
        tempScale.y -= d_scale;
        transform.localScale = tempScale;
        
        
        tempColor.r -= dr;
        tempColor.g -= dg;
        tempColor.b -= db;
        tempColor.a -= d_alpha;
        tempColor.r = Mathf.Max(tempColor.r, destR);
        tempColor.g = Mathf.Max(tempColor.g, destG);
        tempColor.b = Mathf.Max(tempColor.b, destB);
        sr.color = tempColor;
    }

    public GameObject GetGameObject() {
        return this.gameObject;
    }

}
