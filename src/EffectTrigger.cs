using UnityEngine;
using System.Collections;

/// <summary>
/// An EffectTrigger is a collider-based trigger that produces a visible effect when it comes in contact with a DynamicObject.
/// The EffectTrigger may also create game-time effects on the player, such as turbo boosts and slow motion.
/// Usually the EffectTrigger is destroyed after use.
/// </summary>
public class EffectTrigger : MonoBehaviour
{
    /// <summary>
    /// Colliders carrying this tag are ignored by every collision and trigger handler below.
    /// </summary>
    public const string NoTriggerTag = "NoEffectTriggers";

    /// <summary>
    /// Static so each clip is loaded from Resources once and shared by every EffectTrigger.
    /// </summary>
    private static AudioClip collisionSound; // global for this class
    private static AudioClip treasureSound; // global for this class
    private static AudioClip mineSound; // global for this class

    /// <summary>
    /// Leaving this empty skips creating the floating text object entirely.
    /// </summary>
    public string effectText = string.Empty;

    /// <summary>
    /// The time that it takes for this EffectTrigger to disappear.
    /// </summary>
    private float fadeTime = 1;

    /// <summary>
    /// The type of effect.
    /// </summary>
    public enum Effect
    {
        TurboItem,
        TurboRamp,
        Mine,
        FadeOnCollision,
        SlowMotion,
        Invincibility,
        Manual
    }
    public Effect type;

    /// <summary>
    /// The explosion effect gameobject.
    /// </summary>
    private GameObject explosionEffect;

    /// <summary>
    /// The text game object.
    /// </summary>
    private GameObject effectTextObject;

    /// <summary>
    /// The explosion force for Mine-type EffectTriggers.
    /// </summary>
    public float explosionForce = 300f; // that is what we use in game

    // Use this for initialization
    void Start()
    {
        // Only the first trigger to start performs the load; later instances reuse the cached
        // clip.
        if (collisionSound == null)
            collisionSound = Resources.Load("CollisionSound") as AudioClip;
        if (treasureSound == null)
            treasureSound = Resources.Load("TreasureSound") as AudioClip;
        if (mineSound == null)
            mineSound = Resources.Load("MineSound") as AudioClip;

        if (effectText != string.Empty)
        {

            // Expects a prefab with TextMesh and LookAt components; a missing component throws
            // here.
            effectTextObject = Resources.Load("EffectText") as GameObject;
            if (effectTextObject != null)
            {
                effectTextObject = Instantiate(effectTextObject) as GameObject;
                effectTextObject.GetComponent<TextMesh>().text = effectText;
                effectTextObject.SetActive(false);
                // Parented so the hidden text travels with this trigger until it is shown and
                // detached.
                effectTextObject.transform.parent = transform;
                effectTextObject.transform.position = transform.position;
                effectTextObject.GetComponent<LookAt>().target = Camera.main.transform;
            }
            else
            {
                Debug.LogError("EffectText resource not found!");
            }
        }

        if (type == Effect.Mine)
        {
            // A mine stays fully visible until it explodes; ExplodeMine turns the fade back on.
            gameObject.GetComponent<Fade>().enabled = false;
            explosionEffect = Resources.Load("ExplosionEffect") as GameObject;
            if (explosionEffect != null)
            {
                // Instantiated early and paused so the explosion can play at once without a load
                // at impact time.
                explosionEffect = Instantiate(explosionEffect) as GameObject;
                explosionEffect.transform.position = transform.position;
                explosionEffect.transform.parent = transform;
                explosionEffect.GetComponent<ParticleSystem>().Pause();
            }
            else
            {
                Debug.LogError("EffectTrigger: explosion effect not found!");
            }
        }
    }

    /// <summary>
    /// Throws if effectText was empty, because no text object exists then. The argument is not
    /// read.
    /// </summary>
    public void ShowText(bool floatUpText)
    {
        effectTextObject.SetActive(true);

        // make it appear to float off into space
        effectTextObject.transform.parent = null;
    }

    private bool isFading = false;
    /// <summary>
    /// Fades over fadeTime seconds: colliders go off halfway (0.5 s with fadeTime 1) and the object
    /// is destroyed at the end.
    /// </summary>
    public IEnumerator FadeAway()
    {
        // Guards against restarting when several hits arrive while the fade is already running.
        if (!isFading)
        {
            isFading = true;
            Fade fade = gameObject.GetComponent<Fade>();
            if (fade)
            {
                fade.enabled = true;
            }
            else
            {
                Debug.LogError("Fade effect object '" + name + "' does not have a Fade component.");
                // Without a Fade component the object is never destroyed and isFading stays true.
                yield break;
            }
            yield return new WaitForSeconds(fadeTime / 2);
            foreach (Collider c in GetComponents<Collider>())
                c.enabled = false;
            yield return new WaitForSeconds(fadeTime / 2);
            // Checks that the object has not already been destroyed during the waits.
            if (gameObject)
                Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == NoTriggerTag) return; //don't want to react to an invincible power up's collider

        Rigidbody attachedRigidbody = collision.collider.attachedRigidbody;
        DynamicObject dynamicObject = null;
        if (attachedRigidbody)
        {
            dynamicObject = attachedRigidbody.gameObject.GetComponent<DynamicObject>();
        }

        // Only bodies with a DynamicObject on their attached rigidbody count; static geometry is
        // ignored.
        if (type == Effect.FadeOnCollision && dynamicObject && !isFading)
        {
            AudioSource.PlayClipAtPoint(collisionSound, transform.position);
            // An invincible object removes this one at once instead of letting it fade.
            if (dynamicObject.isInvincible)
            {
                //avoid hitting this again:
                GetComponent<Collider>().enabled = false;
                Destroy(gameObject);

                // Set so any collision still queued this frame is ignored by the !isFading check.
                isFading = true;
            }
            else
            {
                StartCoroutine(FadeAway());
            }
        }

    }

    /// <summary>
    /// Runs every physics step while a DynamicObject stays inside, so the ramp keeps pushing along
    /// it.
    /// </summary>
    void OnTriggerStay(Collider otherCollider)
    {
        if (otherCollider.tag == NoTriggerTag) return; //don't want to react to an invincible power up's collider

        DynamicObject dynamicObject = otherCollider.gameObject.GetComponent<DynamicObject>();
        if (dynamicObject)
        {
            if (effectTextObject)
            {
                effectTextObject.SetActive(true);
                effectTextObject.transform.parent = null;
            }

            if (type == Effect.TurboRamp)
            {
                // The ramp's local up axis is the forward direction handed to the boost.
                Quaternion rotation = Quaternion.LookRotation(transform.up, Vector3.up);
                dynamicObject.DoTurboRamp(rotation);
            }
        }
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.tag == NoTriggerTag) return; //don't want to react to an invincible power up's collider

        DynamicObject dynamicObject = otherCollider.gameObject.GetComponent<DynamicObject>();
        if (dynamicObject)
        {
            if (effectTextObject)
            {
                effectTextObject.SetActive(true);
                effectTextObject.transform.parent = null;
            }

            if (type == Effect.TurboItem)
            {
                AudioSource.PlayClipAtPoint(treasureSound, transform.position);
                dynamicObject.DoTurboItem();
                // Disabling the collider right away stops further enter events while the fade
                // runs.
                GetComponent<Collider>().enabled = false;
                StartCoroutine(FadeAway());
            }
            else if (type == Effect.Mine)
            {
                // Mines keep their collider, so each new entry before destruction plays the sound
                // and explodes again.
                AudioSource.PlayClipAtPoint(mineSound, transform.position);
                ExplodeMine(dynamicObject);
            }
            else if (type == Effect.SlowMotion)
            {
                AudioSource.PlayClipAtPoint(treasureSound, transform.position);
                // This is where you pick up the 'slow' effect
                dynamicObject.DoSlowMotion();
                GetComponent<Collider>().enabled = false;
                StartCoroutine(FadeAway());
            }
            else if (type == Effect.Invincibility)
            {
                AudioSource.PlayClipAtPoint(treasureSound, transform.position);
                // This is where you pick up the 'invincible' power up
                dynamicObject.DoInvincibility();
                GetComponent<Collider>().enabled = false;
                StartCoroutine(FadeAway());
            }
        }
    }

    void ExplodeMine(DynamicObject dynamicObject)
    {
        if (!dynamicObject.isInvincible)
        {
            // The final argument is passed through unchanged to DoExplosionImpact.
            dynamicObject.DoExplosionImpact(explosionForce, transform.position, 10);
        }

        explosionEffect.GetComponent<ParticleSystem>().Play();
        // Detached so the particles outlive this object, which is destroyed one second before
        // them.
        explosionEffect.transform.parent = null;
        GetComponent<Fade>().enabled = true;

        Destroy(explosionEffect.gameObject, 2);
        Destroy(gameObject, 1);//just destroying the mesh
    }
}
