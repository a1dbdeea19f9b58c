/*
 * Drives an enemy in one of two modes. As a stationary guard it swings its visuals between two
 * target rotations; otherwise it patrols back and forth between two points. Each frame, AllTimers
 * first counts down the pause that follows a reached rotation or point, and then the mode chosen
 * by isStationary runs. When a target is reached, the matching Set method toggles to the other of
 * the first two array entries and starts a delay. stillStationary records that stationary mode
 * ran, so the first patrol frame after it resets the visuals once.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject[] patrolPoints;
    [SerializeField] private GameObject enemyVisuals;

    [Header("Settings")]
    [SerializeField] private bool isStationary;
    [SerializeField] private bool turnAtLocation = true;

    [Header("Values")]
    [SerializeField] private float rotationSpeed = 1.0f;
    [SerializeField] private float rotationDelay = 0.5f;
    [SerializeField] private float moveSpeed = 0.5f;
    [SerializeField] private float moveDelay = 0.5f;
    [SerializeField] private float slackSpace = 1.0f;

    [Header("Current Stats")]
    [SerializeField] private Transform[] targetRotations;

    [Header("Debug Stats !TEMPORARY!")]
    [SerializeField] private Transform currentTargetRotation;
    [SerializeField] private GameObject currentTargetPoint;
    [SerializeField] private bool pauseRotation;
    private float rotationDelayRemaining;
    private float movementDelayRemaining;
    private bool moving;
    private bool stillStationary;

    /// <summary>
    /// Both Set methods need at least two entries in their array. Starting from a null or unrelated
    /// target, each picks entry 0 first.
    /// </summary>
    void Start()
    {
        SetTargetRotation();
        SetTargetPoint();
    }

    void Update()
    {
        AllTimers();
        if (isStationary)
        {
            StationaryAI();
        }
        else
        {
            PatrollingAI();
        }
    }

    void StationaryAI()
    {
        if (!stillStationary)
        {
            stillStationary = true;
        }

        if (!pauseRotation)
        {
            // Only yaw is compared, and DeltaAngle wraps it to -180..180. For example, 359 against
            // 1 gives 2, which is not within the default slackSpace of 1.
            if (Mathf.Abs(Mathf.DeltaAngle(enemyVisuals.transform.eulerAngles.y, currentTargetRotation.transform.eulerAngles.y)) < slackSpace)
            {
                Debug.Log("Rotation target has been reached");
                pauseRotation = true;
                rotationDelayRemaining = rotationDelay;
                SetTargetRotation();
            }
            else
            {
                // Slerp covers a fixed fraction of the remaining angle each frame, so the turn
                // slows near the target. At the default rotationSpeed of 1 and 60 fps that
                // fraction is 1 / 5 / 60, about 0.33%.
                enemyVisuals.transform.rotation = Quaternion.Slerp(enemyVisuals.transform.rotation, Quaternion.Euler(currentTargetRotation.transform.eulerAngles), rotationSpeed / 5 * Time.deltaTime);
            }
        }
    }

    void PatrollingAI()
    {
        if (stillStationary)
        {
            // Runs once on the first patrol frame after stationary mode. It resets the visuals to
            // -90 degrees yaw relative to this object.
            enemyVisuals.transform.localRotation = Quaternion.Euler(0, -90, 0);
            stillStationary = false;
        }

        // With turnAtLocation, the body turns toward the target every frame, including during the
        // move delay. Without it, the body turns only while moving.
        if (turnAtLocation)
        {
            Vector3 targetDir = currentTargetPoint.transform.position - transform.position;

            // RotateTowards caps the turn at rotationSpeed degrees per second, so the default
            // turns one degree per second.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetDir), rotationSpeed * Time.deltaTime);
        }

        if (moving)
        {
            // MoveTowards lands exactly on the target once it is within one step, so this test
            // passes on the next frame.
            if (transform.position == currentTargetPoint.transform.position)
            {
                Debug.Log("Patrol target has been reached");
                moving = false;
                movementDelayRemaining = moveDelay;
                SetTargetPoint();
            }
            else
            {
                float step = moveSpeed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, currentTargetPoint.transform.position, step);
                if (!turnAtLocation)
                {
                    Vector3 targetDir = currentTargetPoint.transform.position - transform.position;

                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetDir), rotationSpeed * Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// When a counter is already at zero or below, its flag clears on that frame. A zero delay
    /// therefore still costs one frame, and at start moving becomes true on the first frame.
    /// </summary>
    void AllTimers()
    {
        if (pauseRotation)
        {
            if (rotationDelayRemaining > 0)
            {
                rotationDelayRemaining -= Time.deltaTime;
            }
            else
            {
                pauseRotation = false;
            }
        }

        if (!moving)
        {
            if (movementDelayRemaining > 0)
            {
                movementDelayRemaining -= Time.deltaTime;
            }
            else
            {
                moving = true;
            }
        }
    }

    /// <summary>
    /// Toggles between targetRotations[0] and [1]; later entries are never used.
    /// </summary>
    void SetTargetRotation()
    {
        if (currentTargetRotation == targetRotations[0])
        {
            currentTargetRotation = targetRotations[1];
        }
        else
        {
            currentTargetRotation = targetRotations[0];
        }
    }

    /// <summary>
    /// The same toggle over patrolPoints, so a patrol only shuttles between its first two points.
    /// </summary>
    void SetTargetPoint()
    {
        if (currentTargetPoint == patrolPoints[0])
        {
            currentTargetPoint = patrolPoints[1];
        }
        else
        {
            currentTargetPoint = patrolPoints[0];
        }
    }
}
