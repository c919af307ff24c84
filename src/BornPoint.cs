/*
 * Spawn point that places a batch of enemies once the player is far enough away, and does nothing
 * in mode 2. Start turns the per-kind weights into running totals. Update spends the whole
 * remaining count in one batch, and BornOneEnemy adds slots back, up to maxCount, for the next
 * batch.
 */
using UnityEngine;
public class BornPoint : MonoBehaviour
{
    public int[] enemiesRate = new int[Enemies.KIND_NUM];
    public float range;
    public int maxCount;
    private Transform player;
    private Enemies enemies;
    private int[] enemy_rate_array;
    private int max_rate;
    private int cur_count;
    void Start()
    {
        if (MainUI.selected_mode != 2)
        {
            player = GameObject.Find("Player").transform;
            enemies = GameObject.Find("Enemies").GetComponent<Enemies>();
            // 根据敌人出现的概率计算总和
            enemy_rate_array = new int[Enemies.KIND_NUM];
            max_rate = 0;
            // Weights become running totals, and zero or negative weights keep a total of 0; e.g.
            // weights 2, 0, 3 give totals 2, 0, 5 and max_rate 5.
            for (int i = 0; i < enemy_rate_array.Length; i++)
            {
                if (enemiesRate[i] > 0)
                {
                    max_rate += enemiesRate[i];
                    enemy_rate_array[i] = max_rate;
                }
            }
            // 初始化最大生成数量
            cur_count = maxCount;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (MainUI.selected_mode != 2 && cur_count > 0)
        {
            // 如果距离大于视觉范围+出生范围
            float dis = Vector3.Distance(transform.position, player.position);
            // Spawning happens only when the player is beyond its vision range plus this point's
            // spawn radius.
            if (dis > player.GetComponent<Player>().vision_range + range)
            {
                for (int i = 0; i < cur_count; i++)
                {
                    // 在出生点生成敌人
                    CreatOne();
                }
                cur_count = 0;
            }
        }
    }
    // 在出生点生成敌人
    void CreatOne()
    {
        if (max_rate <= 0)
            return;
        // Rolls from 1 to max_rate, and the first running total at or above the roll wins. With
        // totals 2, 0, 5, rolls 1 to 2 pick kind 0 and rolls 3 to 5 pick kind 2; a kind whose
        // total is 0 is never picked.
        int temp_rate = Random.Range(1, max_rate + 1);
        for (int i = 0; i < enemy_rate_array.Length; i++)
        {
            // 找到该生成的敌人
            if (enemy_rate_array[i] >= temp_rate)
            {
                Vector3 pos = Random.insideUnitSphere * range + transform.position;
                pos.y = transform.position.y;
                enemies.CreatOneEnemy(this, pos, i);
                break;
            }
        }
    }

    public void BornOneEnemy()
    {
        // Each call adds one enemy to the next batch, with the count capped at maxCount.
        if (cur_count >= maxCount)
            return;
        cur_count++;
    }
}
