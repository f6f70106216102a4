/*
 * Drives the player car. Update samples keyboard flags and shows and spins the flamethrower.
 * FixedUpdate turns those flags into horizontal velocity and sets the camera placeholder's
 * distance. Holding space widens turning and lowers top speed. Velocity is rewritten only while a
 * direction key is held; otherwise the rigidbody keeps its physics motion.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public Rigidbody rigidBody;
    public GameObject camPlaceHolder;
    public GameObject flamethrower;

    private Vector3 camVector;
    private bool upPressed;
    private bool downPressed;
    private bool leftPressed;
    private bool rightPressed;
    private bool spacePressed;

    // Use this for initialization
    void Start()
    {
        upPressed = false;
        downPressed = false;
        leftPressed = false;
        rightPressed = false;
        rigidBody.velocity = Vector3.zero;
        // Only the direction of the placeholder's starting offset is kept; UpdateCamera sets its
        // length every physics step.
        camVector = camPlaceHolder.transform.localPosition.normalized;
    }

    // Update is called once per frame
    void Update()
    {
        ManageInput();
        ActivateFlamethrower();
    }

    private void ManageInput()
    {
        upPressed = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow);
        downPressed = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);
        leftPressed = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
        rightPressed = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
        spacePressed = Input.GetKey(KeyCode.Space);

        // Opposite keys cancel each other, so neither acts.
        if (upPressed && downPressed) { upPressed = false; downPressed = false; }
        if (leftPressed && rightPressed) { leftPressed = false; rightPressed = false; }
    }

    private void ActivateFlamethrower()
    {
        flamethrower.SetActive(spacePressed);
        if(spacePressed)
        {
            flamethrower.transform.Rotate(0, LevelLogic.Instance.config.car_flameRotateSpeed * Time.deltaTime, 0);
        }
    }

    void FixedUpdate()
    {
        ManageVelocity();
        UpdateCamera();
    }

    private void UpdateCamera()
    {
        // Example: speed 10, max 20 and extra 4 give 2 units beyond car_cameraMinDistance.
        float cameraExtraOffset = rigidBody.velocity.magnitude / LevelLogic.Instance.config.car_maxSpeed * LevelLogic.Instance.config.car_cameraExtraDistance;
        camPlaceHolder.transform.localPosition = camVector * (LevelLogic.Instance.config.car_cameraMinDistance + cameraExtraOffset);
    }

    private void ManageVelocity()
    {
        if (leftPressed || rightPressed || downPressed || upPressed)
        {
            Vector2 forward = new Vector2(transform.forward.x, transform.forward.z);
            Vector2 velo = new Vector2(rigidBody.velocity.x, rigidBody.velocity.z);

            if(upPressed || downPressed)
            {
                velo += (downPressed ? -1 : 1) * forward * Time.fixedDeltaTime * LevelLogic.Instance.config.car_acceleration;
            }

            if(leftPressed || rightPressed)
            {
                // Two unit vectors less than 1 apart differ by under 60 degrees; zero speed also
                // counts as facing, so the car is treated as moving forward.
                bool facingVelocity = velo.magnitude == 0 || Vector2.Distance(forward.normalized, velo.normalized) < 1;
                float turnSpeed = LevelLogic.Instance.config.car_turnSpeed + (spacePressed ? LevelLogic.Instance.config.car_flameExtraTurn : 0);
                // When moving backward the turn sign is flipped, and the velocity is then re-aimed
                // along the negative forward vector, keeping its speed but dropping any sideways
                // slide.
                float turnValue = (facingVelocity ? 1 : -1) * (leftPressed ? -1 : 1) * turnSpeed * Time.fixedDeltaTime;
                transform.Rotate(0, turnValue, 0);
                forward = new Vector2(transform.forward.x, transform.forward.z);
                velo = (facingVelocity ? 1 : -1) * forward.normalized * velo.magnitude;
            }

            // Example: max 20 with a flame penalty of 5 caps speed at 15 while space is held.
            float maxSpeed = LevelLogic.Instance.config.car_maxSpeed - (spacePressed ? LevelLogic.Instance.config.car_flameMinusMaxSpeed : 0);
            if (velo.magnitude > maxSpeed)
            {
                velo = velo.normalized * maxSpeed;
            }

            // Vertical velocity is kept, so gravity still acts.
            rigidBody.velocity = new Vector3(velo.x, rigidBody.velocity.y, velo.y);
        }
    }
}
