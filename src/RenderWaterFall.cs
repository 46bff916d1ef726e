/*
 * Small visual-effect components, each driven on its own by Unity callbacks: one places an object
 * in front of the quest camera, others scroll texture UVs, hold particles on a ring, apply a
 * random starting rotation, scale particle systems, or set renderer sorting layers.
 */
using UnityEngine;

/// <summary>
/// エフェクト：追跡カメラ
/// </summary>
public class EffectFollowCamera : MonoBehaviour
{
	void Update()
	{
		Camera camera	= LandeLor.Game.QuestScene.Instance.MainCamera;
        if( camera )
		{
			// The viewport centre, just past the near clip plane, so the object sits right in
			// front of the camera and faces it.
			Vector3 followPosition		= new Vector3( 0.5f, 0.5f, camera.nearClipPlane + 0.01f );
			this.gameObject.transform.position	= camera.ViewportToWorldPoint( followPosition );
			this.gameObject.transform.LookAt( camera.transform.position );
        }
	}		
}

public class EffectScroll : MonoBehaviour
{
	//スクロールスピード
	public float		scrollSpeedY;
	public float		scrollSpeedX;	
	//スクロールズレ幅
	Vector2 m_uvOffset  = new Vector2(0f,0f);
	
	void Update()
	{
		// UVs advance only while the particle system has live particles.
		if ( particleSystem.particleCount != 0 )
		{
			m_uvOffset.x += scrollSpeedX * Time.deltaTime;
			m_uvOffset.y += scrollSpeedY * Time.deltaTime;
			// Casting to int drops the whole part, keeping the offset in (-1, 1): 1.3 becomes 0.3,
			// and -1.3 becomes -0.3.
			m_uvOffset.x -= (int)m_uvOffset.x;
			m_uvOffset.y -= (int)m_uvOffset.y;
			renderer.material.SetTextureOffset( "_MainTex", m_uvOffset );
		}
	}		
}

public class EffectScroll_2 : MonoBehaviour
{
	private int timecount;
	//スクロールスピード
	public float		scrollSpeedY;
	public float		scrollSpeedX;	
	//スクロールズレ幅
	Vector2 m_uvOffset  = new Vector2(0f,0f);
	
	void Update()
	{
		timecount++;
		if ( particleSystem.particleCount != 0 )
		{						
			m_uvOffset.x += scrollSpeedX * Time.deltaTime;
			m_uvOffset.y += scrollSpeedY * Time.deltaTime;
			m_uvOffset.x -= (int)m_uvOffset.x;
			m_uvOffset.y -= (int)m_uvOffset.y;
			renderer.material.SetTextureOffset( "_MainTex", m_uvOffset );
		}
		else
		{
			// The offset restarts from zero whenever no particles are alive.
			m_uvOffset = new Vector2( 0f, 0f );
		}
	}		
}

public class Effect_Equallyspaced : MonoBehaviour
{
	//自身の速度座標ｘｙｚ
	private ParticleSystem.Particle[] particles;
	private float velx;
	private float vely;
	private float posx;
	private float	posy;
	[Range(0,5)]
	public float	radius	= 0.01f;
	private float	vel		= 1.0f;
	[Range(0,10)]
	public int		maxparticle;
	
	void LateUpdate()
	{
	
	if (particleSystem.particleCount > 0) 
	{
		// Particles are read back, placed by index on a circle around the origin and written back
		// every LateUpdate, so they stay on the ring.
		ParticleSystem.Particle[] buf 	= new ParticleSystem.Particle[particleSystem.particleCount + 1];
		int	num						= particleSystem.GetParticles(buf);
		
		for(int i = 0; i < num; i++)
		{
			// 360 is divided as integers before the conversion to radians: 4 particles with
			// maxparticle 2 give 60° steps, and a total of 7 gives 51°.
			float angle = (360/(particleSystem.particleCount+maxparticle)) * i * Mathf.Deg2Rad;;
			posx = Mathf.Cos(angle)*radius;
			posy = Mathf.Sin(angle)*radius;
			velx = Mathf.Cos(angle)*vel;
			vely = Mathf.Sin(angle)*vel;
			buf[i].velocity	= new Vector3(velx,vely,0);
			buf[i].position	= new Vector3(posx,posy,0);
		}
		particleSystem.SetParticles(buf, num);
	}
	}
}

public class MeshScroll : MonoBehaviour
{
	//スクロールスピード
	public float		scrollSpeedY;
	public float		scrollSpeedX;	
	//スクロールズレ幅
	Vector2 m_uvOffset  = new Vector2(0f,0f);
	
	void Update()
	{
		m_uvOffset.x += scrollSpeedX * Time.deltaTime;
		m_uvOffset.y += scrollSpeedY * Time.deltaTime;
		m_uvOffset.x -= (int)m_uvOffset.x;
		m_uvOffset.y -= (int)m_uvOffset.y;
		renderer.material.SetTextureOffset( "_MainTex", m_uvOffset );
	}		
}

public class ShurikenEffectRotate : MonoBehaviour
{
	private	float	rand;
	public	int rengmin;
	public	int rengmax;
	public	bool axisX;
	public	bool axisY;
	public	bool axisZ;
    
    void Awake()
    {
		// The int overload of Random.Range is used, so the angle is a whole number of degrees from
		// rengmin up to, but not including, rengmax; it is applied to each chosen axis.
		rand = Random.Range(rengmin,rengmax);
    	if(axisX)
    	{
			transform.Rotate(rand, 0, 0);
		}
		if(axisY)
    	{
    		transform.Rotate(0, rand,0);
		}
		if(axisZ)
    	{
    		transform.Rotate(0, 0,rand);
		}
    }
}

/// <summary>
/// Particlesystem拡縮制御
/// </summary>
public class ShurikenEffectScale : MonoBehaviour
{
	[Range(0, 10)]
	public float m_Scale = 1;
	public float m_Speed = 1;
	
	void Awake()
	{
		// The object's scale and every child system's start size and speed are multiplied by
		// m_Scale once, in Awake.
		transform.localScale	*= m_Scale;
		ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
		for (int i =0 ; i < particleSystems.Length ; ++i)
		{
			particleSystems[i].startSize	*= m_Scale;
            particleSystems[i].startSpeed	*= m_Scale;
			particleSystems[i].playbackSpeed = m_Speed;
		}
	}
}

public class ShurikenEffectScale_2 : MonoBehaviour
{
	[Range(0, 10)]
	public float m_Scale = 1;
	public float m_Speed = 1;
	private bool m_ScaleApplied = false;
	
	void Update()
	{
		// m_Scale is applied on the first Update only, with a factor of 1 afterwards;
		// playbackSpeed is reassigned every frame.
		float scale = m_ScaleApplied ? 1f : m_Scale;
		m_ScaleApplied = true;
		transform.localScale	*= scale;
		ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
		for (int i =0 ; i < particleSystems.Length ; ++i)
		{
			particleSystems[i].startSize	*= scale;
            particleSystems[i].startSpeed	*= scale;
			particleSystems[i].playbackSpeed = m_Speed;
		}
	}
}

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour
{
    [SerializeField, SortingLayer] private string layerName = "Default";
    [SerializeField] private int orderInLayer = 0;

    /// <summary>
    /// ExecuteInEditMode lets Awake apply the values in the editor too, and OnValidate applies
    /// inspector edits as they are made.
    /// </summary>
    void Awake()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    void OnValidate()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    private Renderer _renderer;

    public string LayerName
    {
        get { return layerName;}
        set
        {
            layerName = value;
            // Every Renderer on the object gets the same layer, not only the first one.
            foreach (var re in GetComponents<Renderer>())
            {
                re.sortingLayerName = layerName;
            }
        }
    }

    public int OrderInLayer
    {
        get { return orderInLayer; }
        set
        {
            orderInLayer = value;
            foreach (var re in GetComponents<Renderer>())
            {
                re.sortingOrder = orderInLayer;
            }
        }
    }
}

internal class SortingLayerAttribute : PropertyAttribute
{
}
