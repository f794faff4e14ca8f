/*
 * Drives one player's character each frame from input axes suffixed with PlayerNum, so several
 * players can share a scene with separate controls. Update handles running, aiming, shooting, a
 * downward pull while hooked and jumping, and checks flags on the child NinjaHookv2 to decide
 * which are allowed. The collision callbacks keep isGrounded current from contacts tagged Ground
 * or Player, and Jump uses it to allow one extra jump in the air.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    Rigidbody rb;
    Animator anim;
    /// <summary>
    /// Minimum seconds between jump presses; without it a held button would trigger the ground jump
    /// and the double jump on consecutive frames.
    /// </summary>
    float jumpCooldown = 0.25f;

    public float speed;
    public float jumpForce;

    public bool isGrounded;
    public string PlayerNum;

    public Transform aimPoint;
    bool canDoubleJump;

    Quaternion newRotation;
    Quaternion oldRotation;

    float jumpCooldownTimer;

    void Start()
    {        
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();

        anim.SetBool("Run", true);
    }

    private void Update()
    {            
        jumpCooldownTimer = jumpCooldownTimer + Time.deltaTime;
            
        // Looked up every frame, and Update assumes the child exists; its playerCanMove and
        // isHooking flags gate running, the downward pull and jumping.
        var hookscript = this.GetComponentInChildren<NinjaHookv2>();

        float horizontal;
        // Only stick deflection beyond half in either direction moves the player; smaller input
        // leaves the x velocity as physics left it.
        if((Input.GetAxis("Horizontal P" + PlayerNum) > 0.5f && hookscript.playerCanMove || Input.GetAxis("Horizontal P" + PlayerNum) < -0.5f && hookscript.playerCanMove))
        { 
            // Horizontal move input
            horizontal = Input.GetAxis("Horizontal P" + PlayerNum);

            anim.SetBool("Run", true);

            if (horizontal < 0)
            {
                // Turns the model to face the direction of travel, and the z velocity is forced to
                // zero to keep movement in one plane.
                transform.rotation = Quaternion.Euler(0, 90, 0);
                rb.velocity = new Vector3(horizontal * speed, rb.velocity.y, 0);
            }
            else if (horizontal > 0)
            {
                transform.rotation = Quaternion.Euler(0, -90, 0);
                rb.velocity = new Vector3(horizontal * speed, rb.velocity.y, 0);
            }
        }
        else
        {
            anim.SetBool("Run", false);
            horizontal = 0;
        }


        //Aiming input
        if(Input.GetAxis("X 2nd P" + PlayerNum) > 0.5f || Input.GetAxis("X 2nd P" + PlayerNum) < -0.5f || Input.GetAxis("Y 2nd P" + PlayerNum) > 0.25f || Input.GetAxis("Y 2nd P" + PlayerNum) < -0.25f)
        {
            // Converts the second stick to a z angle in degrees; for example x = 1, y = 0 gives
            // Atan2(-1, 0) = -90 degrees.
            aimPoint.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(Input.GetAxis("X 2nd P" + PlayerNum) * -1f, Input.GetAxis("Y 2nd P" + PlayerNum) * -1f) * 180 / Mathf.PI);
        }

        //Shooting
        if (Input.GetAxis("Shoot P" + PlayerNum) > 0)
        {
            GetComponent<Guns>().Shoot();
        }

        if (Input.GetAxis("Vertical P" + PlayerNum) < -0.5f && hookscript.isHooking && hookscript.playerCanMove)
        {
            rb.velocity = new Vector3(rb.velocity.x, -1 * speed, 0);
        }

        //Jumping
        if (Input.GetAxis("Jump P" + PlayerNum) > 0 && jumpCooldownTimer >= jumpCooldown && !hookscript.isHooking)
        {
            Jump();
            jumpCooldownTimer = 0;
        }
    }

    //jumping and double jumping
    void Jump()
    {
        if(isGrounded)
        {
            // A ground jump replaces the vertical velocity instead of adding to it, and arms
            // exactly one air jump.
            rb.velocity = new Vector3(rb.velocity.x, jumpForce, 0);
            canDoubleJump = true;
            isGrounded = false;
        }
        else
        {
            if(canDoubleJump)
            {
                canDoubleJump = false;
                rb.velocity = new Vector3(rb.velocity.x, jumpForce, 0);
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "Player")
        {
            isGrounded = true;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.transform.tag == "Ground" || collision.transform.tag == "Player")
        {
            isGrounded = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.tag == "Ground" || collision.transform.tag == "Player")
        {
            isGrounded = false;
        }
    }
}
