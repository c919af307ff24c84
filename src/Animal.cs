/*
 * Wandering animal that switches at random between standing idle and moving forward while turning,
 * and plays the matching legacy Animation clip. Start picks the first state. Each frame Update
 * then applies the chosen move and turn rates and counts down change_time, which SetState refills,
 * before picking the next state. Animals that fall below y = -10 are destroyed.
 */
using UnityEngine;

public class Animal : MonoBehaviour
{
    public const string ANIME_IDLE = "Idle";
    public const string ANIME_WALK = "Walk";
    public const string ANIME_RUN = "Run";

    protected const int STATE_IDLE = 0;
    protected const int STATE_FREE = 1;

    private Animation anim;

    private int cur_state = STATE_IDLE;

    private Vector2 moveValue;
    private Vector2 turnValue;

    private float moveSpeed = 8;
    private float turnSpeed = 55;

    private float change_time = 0;

    private void Awake()
    {

    }

    private void Start()
    {
        // anim must be fetched before SetState, which plays clips on it; the first state is idle
        // with a 20% chance and free otherwise.
        anim = gameObject.GetComponent<Animation>();
        // 随机设定初态
        if (Random.value < 0.2f)
        {
            SetState(STATE_IDLE);
        }
        else
        {
            SetState(STATE_FREE);
        }
    }

    private void Update()
    {
        // 自由状态
        if (turnValue.x != 0)
        {
            // turnValue scales turnSpeed, in degrees per second: x yaws around the local up axis
            // and y pitches; e.g. 0.5 gives 27.5 degrees per second.
            transform.localRotation *= Quaternion.Euler(0, turnSpeed * (turnValue.x) * Time.deltaTime, 0);
        }
        if (turnValue.y != 0)
        {
            transform.localRotation *= Quaternion.Euler(turnSpeed * (turnValue.y) * Time.deltaTime, 0, 0);
        }
        // 向前移动
        if (moveValue.y != 0)
        {
            // Movement follows the current facing, at moveSpeed times moveValue.y units per
            // second.
            transform.localPosition += transform.localRotation * Vector3.forward * (moveSpeed * moveValue.y * Time.deltaTime);
        }
        // 向右移动
        if (moveValue.x != 0)
        {
            transform.localPosition += transform.localRotation * Vector3.right * (moveSpeed * moveValue.y * Time.deltaTime);
        }
        if (change_time > 0)
        {
            // Once the timer drops below zero it is parked at -1 so this branch stops running;
            // SetState then picks a new state and refills the timer.
            change_time -= Time.deltaTime;
            if (change_time < 0)
            {
                change_time = -1;
                if (Random.value < 0.2f)
                {
                    SetState(STATE_IDLE);
                }
                else
                {
                    SetState(STATE_FREE);
                }
            }
        }
        // Removes animals that have dropped far below the ground.
        if (transform.position.y < -10)
            Object.Destroy(gameObject);
    }

    public void SetState(int state)
    {
        // This uses the integer overload of Random.Range, so the next change comes after a whole
        // 10 to 19 seconds.
        change_time = Random.Range(10, 20);
        switch (state)
        {
            case STATE_IDLE:
                // Idle clears both rates, so Update stops moving and turning.
                moveValue = Vector2.zero;
                turnValue = Vector2.zero;

                anim.Stop();
                anim.Play(ANIME_IDLE);

                break;
            case STATE_FREE:
                if (Random.value < 0.5f)
                {
                    // Walk uses 0.3 to 0.6 of moveSpeed 8, giving 2.4 to 4.8 units per second and
                    // a yaw of 5.5 to 13.75 degrees per second. Run below gives 4 to 8 units per
                    // second and 27.5 to 55 degrees per second.
                    moveValue.y = Random.Range(0.3f, 0.6f);
                    turnValue.x = Random.Range(0.1f, 0.25f);
                    anim.CrossFade(ANIME_WALK);
                }
                else
                {
                    moveValue.y = Random.Range(0.5f, 1.0f);
                    turnValue.x = Random.Range(0.5f, 1.0f);
                    anim.CrossFade(ANIME_RUN);
                }
                break;
            default:
                break;
        }
        cur_state = state;
    }
}
