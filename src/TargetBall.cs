/*
 * A target that, on its first hit by an object tagged Ball, turns red and reports the hit to
 * GameController. It destroys itself once at least one second of physics time has passed and it
 * has nearly stopped.
 */
using UnityEngine;

public class TargetBall : MonoBehaviour
{
    public bool willDestroy = false;

    Rigidbody _rigidbody;

    float lifeTime;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ball") && !willDestroy)
        {
            // This flag turns later hits into no-ops, so each target is counted only once.
            willDestroy = true;
            lifeTime = 1;

            //change material
            ChangeColorToDestroy();

            //destroyed a ball
            GameController.instance.BallDestroy();
        }
    }

    public void ChangeColorToDestroy()
    {
        // Renderer.material gives this renderer its own copy of the material, so only this target
        // turns red.
        GetComponent<MeshRenderer>().material.color = Color.red;
    }

    private void FixedUpdate()
    {
        if (willDestroy)
        {
            lifeTime -= Time.fixedDeltaTime;

            if (_rigidbody.velocity.magnitude <= 0.15f && lifeTime <= 0)
            {
                DestroyBall();
            }
        }
    }

    void DestroyBall()
    {
        Destroy(this.gameObject);
    }
}
