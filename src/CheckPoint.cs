/*
 * Terrain sensor on a child object of an enemy. When Point2 or Point3 enters terrain, the Enemy
 * two levels up sidesteps left or right, and when Point1 leaves terrain the sidestep stops.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    private const int enemy_layer = 10;
    private const int terrain_layer = 9;

    private Enemy enemy;

    private void Start()
    {
        // The Enemy component must sit two levels up; collisions between the enemy and terrain
        // layers are switched off globally for every object on those layers.
        enemy = transform.parent.parent.GetComponent<Enemy>();
        Physics.IgnoreLayerCollision(enemy_layer, terrain_layer);
    }

    private void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != terrain_layer)
            return;
        switch (gameObject.name)
        {
            case "Point2": // 左后方传感器
                enemy.SidestepLeft();
                break;
            case "Point3": // 右后方传感器
                enemy.SidestepRight();
                break;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer != terrain_layer)
            return;
        switch (gameObject.name)
        {
            case "Point1": // 正后方传感器
                enemy.StopSidestep();
                break;
        }
    }
}
