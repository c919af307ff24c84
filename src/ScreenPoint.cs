/*
 * On any key or click other than Escape and Home, casts a ray from the main camera through the
 * mouse position for up to 100 units. If it hits, the ball marker moves just above the hit point
 * and the player turns toward it.
 */
using UnityEngine;

public class ScreenPoint : MonoBehaviour {

    private const float max_distance = 100;

    private Camera cam;                             // 摄像机
    private RaycastHit hit;	
    public Transform player;
    public Transform ball;

	// Use this for initialization
	void Start () {
        cam = Camera.main;
        hit = new RaycastHit();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.anyKeyDown &&!Input.GetKeyDown(KeyCode.Escape) && !Input.GetKeyDown(KeyCode.Home)) {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            Physics.Raycast(ray, out hit, max_distance);
            if (hit.transform != null) {
                ball.position = new Vector3(hit.point.x, hit.point.y + 0.2f, hit.point.z);
                player.GetComponent<Player>().TurnToEnemy(ball);
            }
        }
	}
}
