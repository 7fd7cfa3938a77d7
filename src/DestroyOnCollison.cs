/*
 * Relays contacts from a bullet's collider to the bullet and sends it into DESTROY; _shouldDestroy
 * and the disabled collider stop this from happening twice.
 */
using UnityEngine;

public class DestroyOnCollison : MonoBehaviour
{
    public BulletBase _target;
    bool _shouldDestroy;

    void Start()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        // Solid collisions are ignored for penetrating bullets; trigger contacts are not.
        if (!_shouldDestroy && !_target._canPenetrate)
        {
            gameObject.collider.enabled = false;

            _shouldDestroy = true;

            _target.ChangeState(EW_BULLET_STATE.DESTROY);
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (!_shouldDestroy)
        {
            if (collision.gameObject.tag == "ground")
            {
                _target._isGrounded = true;
            }

            // An emitter collider touching the ground only records grounding and keeps flying.
            if (gameObject.collider.tag == "bt_emitter" &&
                collision.gameObject.tag == "ground")
            {
                return;
            }

            BulletBase.PlayHitSFX(_target);

            gameObject.collider.enabled = false;

            _shouldDestroy = true;

            _target.ChangeState(EW_BULLET_STATE.DESTROY);
        }
    }

    void Update()
    {
    }
}
