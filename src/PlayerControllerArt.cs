using UnityEngine;

/// <summary>
/// Art-test controller: camera-relative movement, mouse facing and a torch in the left hand.
/// </summary>
public class PlayerControllerArt : MonoBehaviour {

  private CharacterController controller;
  private Animator animator;

  private float verticalSpeed = 0.0f;
  private float moveSpeed = 0.0f;

  public float walkSpeed = 2.0f;
  public float runSpeed = 6.0f;
  public float flightSpeed = 20f;
  public float sprintSpeed = 6.0f;
  public float backwardSpeed = 0.3f;

  private CollisionFlags collisionFlags;
  private Vector3 moveDirection = Vector3.zero;

  // Whether the character is moving backwards
  private bool movingBack = false;

  // Whether the character is moving
  public bool isMoving = false;

  private float lastJumpTime = -1.0f;


  // We will contact the ground every frame when sliding down a surface. So this lets us reset it only once
  private bool jumping = false;
  private bool jumpingReachedApex = false;

  // Used when keeping track of when the player wasn't grounded and then becomes grounded; ie, when he falls
  private float lastGroundedTime = 0.0f;

  private Vector3 inAirVelocity = Vector3.zero;

  public float inAirControlAcceleration = 3.0f;
  public float jumpHeight = 0.5f;

  // controls the influence of gravity
  public bool gravity = true;
  public float gravitySpeed = 20.0f;


  public float speedSmoothing = 10.0f;
  public float rotateSpeed = 500.0f;
  public bool canJump = true;

  private float jumpRepeatTime = 0.05f;
  private float groundedTimeout = 0.25f;
  private bool isControllable = true;

  private float timer = 2;

  private void Start() {
    controller = GetComponent<CharacterController>();
    animator = GetComponent<Animator>();


    // Found by child name; nothing is attached if the rig has no such bone.
    var trans = FindByName2("L_Hand_AnimObject");
    if(trans != null) {
      var torchPrefab = Resources.Load<GameObject>("Prefabs/Inventory/BaseItem/BaseTorchItem/TorchItem/TorchItem_Hand");
      var newObj = Instantiate(torchPrefab, trans.transform.position, trans.transform.rotation);
      // Assumes the torch prefab carries TorchSetFloorHeight and a BlacklightHalo child; either
      // missing throws.
      newObj.GetComponentInChildren<TorchSetFloorHeight>().enabled = false;
      newObj.transform.FindChild("BlacklightHalo").gameObject.SetActive(false);
      newObj.transform.parent = trans.transform;
    } //End of if
  } //End of function

  void FixedUpdate() {
    GetInput();

    UpdateSmoothedMovementDirection();

    ApplyGravity();

    ApplyJumping();

    // Calculate actual motion
    Vector3 movement = moveDirection * moveSpeed;
    movement += new Vector3(0.0f, verticalSpeed, 0.0f);
    // Scales speed to a per-step distance for CharacterController.Move.
    movement *= Time.deltaTime;

    // Animator gets speed as a multiple of walking, e.g. moving at 6 with walkSpeed 2 sends 3.
    var moveRatio = moveSpeed / walkSpeed;

    // Move the controller
    collisionFlags = controller.Move(movement);
    // Runs after Move so IsGrounded next step reflects this step's collision.
    animator.SetFloat("Speed", moveRatio);


    MouseLook();
  }

  private void MouseLook() {
    // Rotation comes from where the mouse ray hits the horizontal plane at the player's height.
    Plane playerPlane = new Plane(Vector3.up, transform.position);
    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

    float hitDist = 0.0f;
    bool hit = false;
    Vector3 targetPoint = Vector3.zero;
    if(playerPlane.Raycast(ray, out hitDist)) {
      targetPoint = ray.GetPoint(hitDist);
      hit = true;
    }

    if(hit) {
      transform.rotation = Quaternion.LookRotation(targetPoint - transform.position);
    }
  }

  private void GetInput() {

  }

  private void UpdateSmoothedMovementDirection() {
    Transform cameraTransform = Camera.main.transform;
    bool grounded = IsGrounded();

    // Forward vector relative to the camera along the x-z plane   
    Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
    forward.y = 0;
    forward = forward.normalized;

    // Right vector relative to the camera
    // Always orthogonal to the forward vector
    Vector3 right = new Vector3(forward.z, 0, -forward.x);

    float v = Input.GetAxisRaw("Vertical");
    float h = Input.GetAxisRaw("Horizontal");
    // timer is never decreased here, so this branch does not run from its starting value of 2.
    if(timer <= 0) {
      h = 1;
    }

    isMoving = (Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f);

    // Target direction relative to the camera
    Vector3 targetDirection = h * right + v * forward;

    // Forces the grounded branch; the in-air branch below is unreachable while this stays.
    grounded = true;

    // Grounded controls
    if(grounded) {
      if(targetDirection != Vector3.zero) {
        // Below 90 percent of walking speed the turn rate is tripled so the character can face a
        // new direction quickly from near standstill.
        if(moveSpeed < walkSpeed * 0.9f && grounded != false) {
          moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime * 3, 1000.0f);
          moveDirection = moveDirection.normalized;
        } else { //Make player move in the direction of the mouse has constant rotation speed.  
          moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000.0f);
          moveDirection = moveDirection.normalized;
        }
      }

      // Choose target speed
      var curSmooth = speedSmoothing * Time.deltaTime;
      // Clamped so diagonal input is not faster than straight input.
      var targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);

      if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
        targetSpeed *= sprintSpeed;
      } else {
        targetSpeed *= walkSpeed;
      }
      // Exponential ease toward target speed; with smoothing 10 at 0.02 s steps, 20 percent of the
      // gap closes each step.
      moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);

      if(moveSpeed < walkSpeed * 0.3f) {
      }
    } else if(isMoving) { //In the air
                          //In air acceleration
      inAirVelocity += targetDirection.normalized * Time.deltaTime * inAirControlAcceleration;
    } //End of else if

  } //End of function

  private void ApplyGravity() {
    if(isControllable) {
      // Apply downwards gravity if falling
      if(jumping && !jumpingReachedApex && verticalSpeed <= 0.0f) {
        // It's the first frame pressing down, we just reached the apex of the jump
        jumpingReachedApex = true;
        // Sent once per jump; jumpingReachedApex blocks repeats until it is reset.
        SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
      }

      if(IsGrounded()) {
        // Vertical speed resets on contact, so gravity builds only while airborne.
        verticalSpeed = 0.0f;
      } else {
        verticalSpeed -= gravitySpeed * Time.deltaTime;
      }
    }
  }

  private void ApplyJumping() {
    //This prevents the player from pressing down space then jumping anyway.  
    if(lastJumpTime + jumpRepeatTime > Time.time) {
      return;
    }

    if(IsGrounded()) {

    } //End of if
  }

  private bool IsGrounded() {
    // Reflects only the last Move call's flags, not a fresh ground probe.
    return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
  }


  private Vector3 GetDirection() {
    return moveDirection;
  }

  private bool IsMovingBackwards() {
    return movingBack;
  }

  private bool IsMoving() {
    return Mathf.Abs(Input.GetAxisRaw("Vertical")) + Mathf.Abs(Input.GetAxisRaw("Horizontal")) > 0.5f;
  }

  private bool HasJumpReachedApex() {
    return jumpingReachedApex;
  }

  private bool IsGroundedWithTimeout() {
    return lastGroundedTime + groundedTimeout > Time.time;
  }

  public void PlayEvent() {

  }

  /// <summary>
  /// Returns the first match in hierarchy order, including inactive children.
  /// </summary>
  public Transform FindByName2(string name) {
    Transform ret = transform;

    var trans = ret.GetComponentsInChildren<Transform>(true);

    foreach(var t in trans) {
      if(t.name == name) {
        return t;
      }
    } //End of for

    return null;
  } //End of function
}
