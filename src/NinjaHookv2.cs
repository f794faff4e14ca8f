/*
 * Grappling hook with two states. In Normal, gravity is on, and a Hook press after a 0.3-second
 * cooldown casts a ray along ropeStart's local up against whatsHookable layers. A hit stores the
 * point and switches to NinjaHookMoving, where gravity is off and the Rigidbody accelerates toward
 * the point each frame until another press ends the hook. LateUpdate draws the rope from ropeStart
 * to the point only while hooked.
 */
using UnityEngine;

public class NinjaHookv2 : MonoBehaviour
{
    //PUBLIC VARIABLES IN INSPECTOR

    [Header("Ninjahook stats")]
    public float ninjaHookSpeed = 10f;
    public float lineDrawSpeed = 10f;
    public float maxSpeed = 10f;
    public float maxHookRange = 30f;
    public bool playerCanMove = true;

    [Header("Ninjahook transforms")]
    public Transform ropeStart;
    public Transform player;

    [Header("Ninjahook args")]
    public LayerMask whatsHookable;
    public Rigidbody rb;
    public bool isHooking;

    LineRenderer lr;
    Vector3 hookPoint;
    State state;
    bool isRopeDrawn;

    float hookCooldown;

    Vector3 newpos;

    private enum State
    {
        Normal,
        NinjaHookMoving
    }

    void Awake()
    {

        state = State.Normal;
        lr = GetComponent<LineRenderer>();
        lr.startWidth = 0.1f;
        lr.endWidth = 0.1f;
        
    }

    private void Update()
    {
        switch (state)
        {
            // Unknown states fall through to Normal, which also resets isHooking, playerCanMove
            // and gravity every frame.
            default:
            case State.Normal:
                {
                    isHooking = false;
                    playerCanMove = true;
                    rb.useGravity = true;

                    hookCooldown += Time.deltaTime;
                    if (Input.GetAxis("Hook P" + GetComponentInParent<PlayerMovement>().PlayerNum) > 0.25f && hookCooldown >= 0.3f)
                    {
                        if (!isHooking)
                        {
                            ninjaHookStart();
                            hookCooldown = 0;

                        }
                    }
                    break;
                }


                

            case State.NinjaHookMoving:
                {
                    rb.useGravity = false;

                    ninjaHookMovement();
                    hookCooldown += Time.deltaTime;
                    if (Input.GetAxis("Hook P" + GetComponentInParent<PlayerMovement>().PlayerNum) > 0.25f && hookCooldown >= 0.3f)
                    {

                        // A press at least 0.3 s after firing releases the hook; the flip below is
                        // cleared again when Normal runs next frame.
                        if (isHooking == true)
                        {
                            hookCooldown = 0;
                            ninjaHookEnd();
                        }
                        isHooking = !isHooking;

                    }
                    break;
                }
        }

    }

    void LateUpdate()
    {
        drawRope();
    }

    void ninjaHookStart()
    {
        // The ray has no length limit, so hook points beyond maxHookRange can be taken, and
        // movement then reports playerCanMove false.
        if(Physics.Raycast(ropeStart.position, ropeStart.TransformDirection(Vector3.up), out RaycastHit hit, Mathf.Infinity, whatsHookable))
        {
            isHooking = true;            
            hookPoint = hit.point;
            state = State.NinjaHookMoving;
            
            animatedRopeDraw();
        }
    }

    public void ninjaHookEnd()
    {
        state = State.Normal;
        
        isRopeDrawn = false;
        isHooking = false;
    }

    void ninjaHookMovement()
    {
        float accelSpeed = 10f;
        Vector3 dir = (hookPoint - player.transform.position).normalized;
        // Below maxSpeed the pull adds 10 units/s² toward the point and above it only 1, so speed
        // can keep rising slowly past the limit.
        if (rb.velocity.magnitude < maxSpeed)
        {
            rb.velocity += dir * Time.deltaTime * accelSpeed;
        } else
        {
            rb.velocity += dir * Time.deltaTime;
        }
        
        if(Vector3.Distance(hookPoint,player.transform.position) > maxHookRange)
        {
            playerCanMove = false;
        } else 
        {
            playerCanMove = true;
        }
        
    }

    /// <summary>
    /// Runs in LateUpdate so the rope ends use this frame's positions; outside a hook the
    /// LineRenderer is switched off.
    /// </summary>
    void drawRope()
    {
        if (state == State.NinjaHookMoving && isRopeDrawn)
        {
            lr.SetPosition(0, ropeStart.position);
            lr.SetPosition(1, hookPoint);
        }
        else
        {
            lr.enabled = false;
        }
    }

    void animatedRopeDraw()
    {
        lr.enabled = true;
        isRopeDrawn = true;
    }
}
