/*
 * Lets the player drag the mouse to aim and shoot the ball, then waits for the ball to settle
 * before handing control back to GameController. Update reads input only while the game is Ingame
 * and canShoot is set. A press records the start point, holding rotates and stretches the arrow,
 * and release applies a force and starts CheckBallStop. canShoot starts false and is set by
 * ResetPosition, which GameController calls when a game starts. CheckBallStop sets it again while
 * shots remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour
{
    public static BallController instance;

    Vector3 startPosition;

    Transform _transform;
    Rigidbody _rigidbody;

    Vector3 mouseStartPos;
    bool mouseClicked;

    bool canShoot;

    public float force;

    public Transform arrow;
    /// <summary>
    /// Captured in Awake; the arrow's x scale is later replaced by drag power, while y and z keep
    /// these values.
    /// </summary>
    Vector3 arrowDefaultScale;

    public Camera cam;


    private void Awake()
    {
        instance = this;
        
        _transform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody>();

        startPosition = _transform.position;
        arrowDefaultScale = arrow.localScale;
        arrow.gameObject.SetActive(false);
    }

    public void ResetPosition()
    {
        _rigidbody.velocity = Vector3.zero;
        // Being kinematic holds the ball still at the start point until a shot switches physics
        // back on.
        _rigidbody.isKinematic = true;

        _transform.position = startPosition;

        canShoot = true;

        mouseClicked = false;
    }

    private void Update()
    {
        if (GameController.instance.gameState != GameState.Ingame || !canShoot) return;


        if (Input.GetMouseButtonDown(0))
        {
            mouseStartPos = cam.ScreenToWorldPoint(Input.mousePosition);
            mouseClicked = true;

            arrow.position = _transform.position;
            arrow.gameObject.SetActive(true);
            arrow.localScale = new Vector3(0, arrowDefaultScale.y, arrowDefaultScale.z);
        }

        if (mouseClicked && Input.GetMouseButton(0))
        {
            Vector3 mouseCurrentPos = cam.ScreenToWorldPoint(Input.mousePosition);
            Vector3 clickDir = mouseCurrentPos - mouseStartPos;
            // Maps the world-space drag (dx, dy) to (dy, 0, -dx). A drag of (1, 0) gives the
            // direction (0, 0, -1) on the ground plane.
            clickDir.z = -clickDir.x;
            clickDir.x = clickDir.y;
            clickDir.y = 0;

            // Arrow length stays between 0.3 and 2 even for a very short or very long drag.
            float power = Mathf.Clamp(clickDir.magnitude, 0.3f, 2);

            float rotY = Vector2.SignedAngle(Vector2.down, new Vector2(clickDir.z, clickDir.x));

            arrow.eulerAngles = new Vector3(0, rotY, 0);
            arrow.localScale = new Vector3(power, arrowDefaultScale.y, arrowDefaultScale.z);

        }

        if (mouseClicked && Input.GetMouseButtonUp(0))
        {
            arrow.gameObject.SetActive(false);
            mouseClicked = false;

            Vector3 mouseCurrentPos = cam.ScreenToWorldPoint(Input.mousePosition);
            Vector3 clickDir = mouseCurrentPos - mouseStartPos;
            clickDir.z = -clickDir.x;
            clickDir.x = clickDir.y;
            clickDir.y = 0;

            // A drag shorter than 0.2 cancels the shot: the arrow is already hidden, but canShoot
            // stays true.
            if (clickDir.magnitude < 0.2f) return;

            // Drag length is capped at 2 and then doubled, so power runs from 0.4 to 4; a drag of
            // 3 gives 4.
            float power = Mathf.Min(clickDir.magnitude, 2) * 2;

            _rigidbody.isKinematic = false;
            _rigidbody.AddForce(clickDir.normalized * power * force);

            GameController.instance.BallShoot();
            canShoot = false;

            // The string form has to match the one passed to StartCoroutine, so any earlier check
            // is stopped before the new one starts.
            StopCoroutine("CheckBallStop");
            StartCoroutine("CheckBallStop");
        }
    }

    IEnumerator CheckBallStop()
    {
        // Without the two-second wait, the first check could run before the force has moved the
        // ball and report it as stopped.
        yield return new WaitForSeconds(2f);

        while (true)
        {
            if (_rigidbody.velocity.magnitude <= 0.2f)
            {
                _rigidbody.velocity = Vector3.zero;
                _rigidbody.isKinematic = true;

                // GameController decides here whether the game is over, and shooting resumes only
                // if shots remain.
                GameController.instance.BallStop();

                if (GameController.instance.CanShoot())
                {

                    canShoot = true;
                }

                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
