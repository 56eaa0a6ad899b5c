/*
 * Moves a 2D physics body from player input and reports its contacts to whoever subscribes. Start
 * caches the Rigidbody2D and sets its drag, and each Update turns keyboard axes or the virtual
 * joystick into a force. Trigger and collision events pass the other GameObject to optional
 * delegates.
 */
using UnityEngine;

public class ElectricMinigamePlayer : MonoBehaviour
{
    public ElectricMinigamePlayerActionEnter onTriggerEnter;
    public ElectricMinigamePlayerActionEnter onCollisionEnter;
    public ElectricMinigamePlayerTouch onTouch;

    private Rigidbody2D Controller;

    public VirtualJoystick VirtualJoystick;
    public bool isPaused;
    public int pauseSeconds;

    private float MoveSpeed = 5f;
    private float Drag = 0.5f;

    // Use this for initialization
    void Start()
    {
        Controller = GetComponent<Rigidbody2D>();
        Controller.drag = Drag;
    }

    // Update is called once per frame
    void Update()
    {
        // A positive pauseSeconds freezes input just like isPaused, but the body keeps any
        // momentum it already has, slowed only by drag.
        if (pauseSeconds > 0 || isPaused) {
            return;
        }
        Vector3 moveVector = Vector3.zero;

        moveVector.x = Input.GetAxis("Horizontal");
        moveVector.y = Input.GetAxis("Vertical");

        // Clamps diagonal keyboard input to length 1. For example, axes (1, 1) have length about
        // 1.41 and become about (0.707, 0.707), giving a force of about (3.54, 3.54) at MoveSpeed
        // 5.
        if (moveVector.magnitude > 1f) {
            moveVector.Normalize();
        }
        // Any non-zero joystick vector replaces the keyboard vector completely, and onTouch fires
        // on every frame the joystick is held.
        if (VirtualJoystick.InputVector != Vector3.zero) {
            moveVector = VirtualJoystick.InputVector;
            if (onTouch != null) {
                onTouch();
            }
        }

        Controller.AddForce(moveVector * MoveSpeed);
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (onTriggerEnter != null) {
            onTriggerEnter(collider.gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (onCollisionEnter != null) {
            onCollisionEnter(collision.gameObject);
        }
    }
}

public delegate void ElectricMinigamePlayerActionEnter(GameObject obj);
public delegate void ElectricMinigamePlayerTouch();
