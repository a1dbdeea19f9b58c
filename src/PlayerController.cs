/*
 * Moves a CharacterController-driven player from one of two input schemes, fires the current
 * interactable's event on a button press and keeps this object's and its clone animators in step
 * with the motion. Each frame, while grounded, the chosen axes become a horizontal move that is
 * relative to the camera, or to the player when there is no camera, and then scaled by speed.
 * Gravity then accumulates on that vector. Trigger callbacks set the interactable that the fire
 * button uses and the controller being touched.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class PlayerController : MonoBehaviour
{
    protected CharacterController characterController;
    
    /// <summary>
    /// Horizontal speed in units per second at full axis input; e.g. axis 1 with multiplier 5 moves
    /// 5 units per second.
    /// </summary>
    public float m_SpeedMultiplier;
    public float m_RunningSpeedMultiplier;
    /// <summary>
    /// When false, both axis readings are multiplied by zero so a grounded player stops, but the
    /// fire button still triggers interactions.
    /// </summary>
    public bool takesInput = true;
    /// <summary>
    /// Height added to this object's position when each clone animator is placed every frame.
    /// </summary>
    public float yOffsetForClone;
    public InputSource inputSource;
    public List<Animator> cloneAnimators;
    public GameObject interactIndicator;

    public Interactable interactable;

    [SerializeField] private TMPro.TextMeshProUGUI itemText;
    [SerializeField] private UnityEngine.UI.Image itemSprite;

    private PlayerController touching;
    
    // Use this for initialization
    void Start()
    {
        interactable = null;
        // Start throws when no CharacterController is attached, so Update can use it unchecked.
        characterController = GetComponent<CharacterController>();
        if (characterController == null)
        {
            throw new UnityException("No Character Controller attached to capsule.");
        }
        
        // get the transform of the main camera
        if (m_Cam == null) {
            if (Camera.main != null) {
                m_Cam = Camera.main.transform;
            }
            else {
                Debug.LogWarning(
                    "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.", gameObject);
            }
        }
    }
    
    
    
    // Update is called once per frame
    void Update()
    {
        // Input is read only while grounded; in the air the last horizontal movement is kept, so
        // the player carries on along its path.
        if (characterController.isGrounded) {
            movement = new Vector3(
                Input.GetAxis(
                    inputSource == InputSource.WASD
                        ? "Horizontal"
                        : "HorizontalP2")
                    * (takesInput ? 1.0f : 0f),
                0f,
                Input.GetAxis(
                    inputSource == InputSource.WASD
                        ? "Vertical"
                        : "VerticalP2")
                    * (takesInput ? 1.0f : 0f)
            );

            // Without a camera the input is relative to the player; with one, the camera projection
            // below uses the raw axis values rather than transformed ones.
            if (m_Cam == null) {
                movement = transform.TransformDirection(movement);
            }
            else {
                // Flattening the camera's forward vector and normalizing it keeps a tilted camera
                // from slowing forward motion: forward (0, -0.6, 0.8) becomes (0, 0, 1).
                m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
                movement = movement.z * m_CamForward + movement.x * m_Cam.right;
            }
            
            movement *= m_SpeedMultiplier;
        }

        // m_isAxisInUse stays true until the raw axis returns to zero, so holding the button calls
        // PushButton once per press.
        if (Input.GetAxisRaw(inputSource == InputSource.WASD
                                ? "Fire1"
                                : "Fire1P2") != 0f && !m_isAxisInUse) {
            m_isAxisInUse = true;
            PushButton();
        }
        if (Input.GetAxisRaw(inputSource == InputSource.WASD
                ? "Fire1"
                : "Fire1P2") == 0f) {
            m_isAxisInUse = false;
        }
        // Grounded frames reset y to zero, so gravity builds at 20 units/s² only while airborne:
        // after 0.5 s of falling y is -10.
        movement.y -= 20 * Time.deltaTime;
        characterController.Move(movement * Time.deltaTime);
        DoAnimatorStuff();
    }
    
    [SerializeField] private Transform m_Cam;                  // A reference to the main camera in the scenes transform
    private Vector3 m_CamForward;             // The current forward direction of the camera
    protected Vector3 movement;
    private bool m_isAxisInUse = false;
    
    

    void PushButton()
    {
        if (interactable != null) {
            // The interactable stays set until its trigger is left, so each press invokes the same
            // target again.
            interactable.e.Invoke();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Interactable")) {
            // The latest interactable entered replaces any earlier one.
            interactable = other.GetComponent<Interactable>();
            interactIndicator.SetActive(true);
        }
        else if (other.CompareTag("Player")) {
            // First throws if no PlayerController in the scene matches its condition.
            var otherContainer = FindObjectsOfType<PlayerController>().Where(e => e.cloneAnimators.Count == 0).First();
            var otherClone = FindObjectsOfType<PlayerController>().Where(e => e.cloneAnimators.Count > 0).First();
            // The controller stored is the first one found that has clone animators.
            touching = otherClone;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Clears only when leaving the current interactable, so exiting an older overlapped one
        // keeps the newer target.
        if (other.CompareTag("Interactable") && other.GetComponent<Interactable>().Equals(interactable)) {
            interactable = null;
            interactIndicator.SetActive(false);
        }
        else if (other.CompareTag("Player")) {
            touching = null;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Respawn")) {
        }
    }

    private void DoAnimatorStuff()
    {
        // Without an Animator on this object, neither it nor the clones are updated or moved.
        Animator ourAnimator = this.GetComponent<Animator>();
        if (ourAnimator != null) {
            ourAnimator.SetBool("running",
                                (Mathf.Abs(movement.x) > 0.05f || 
                                 Mathf.Abs(movement.z) > 0.05f));
            foreach (var anim in cloneAnimators) {
                anim.SetBool("running",
                             Mathf.Abs(movement.x) > .05f || Mathf.Abs(movement.z) > .05f);
                anim.transform.position = this.transform.position + new Vector3(0f, yOffsetForClone, 0f);
            }
                    // Direction floats change only above the threshold, so the last facing is kept
                    // when idle.
                    if (Vector3.Magnitude(new Vector2(movement.x, movement.z)) > .05f) {
                    ourAnimator.SetFloat("horizontal",
                                         movement.x);
                    ourAnimator.SetFloat("vertical",
                                         movement.z);
                    foreach (var anim in cloneAnimators) {
                        anim.SetFloat("horizontal",
                                      movement.x);
                        anim.SetFloat("vertical",
                                      movement.z);
                    }
                }
        }
    }
}
