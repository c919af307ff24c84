/*
 * Creates enemies and counts kills. BornPoint asks it for enemies by kind index, and each clone is
 * tagged with its index, its spawn point and a map marker type. KillOneEnemy maps a dead enemy's
 * name back to its kind index for MainUI scoring, and in mode 2 it ends the game after three
 * kills. The static Instance keeps the first Enemies component to wake.
 */
using UnityEngine;

public class Enemies : MonoBehaviour
{
    public GameObject[] enemies_array = new GameObject[KIND_NUM];
    private int kill_num = 0;

    public const int KIND_NUM = 12;
    public static Enemies Instance;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    // Use this for initialization
    void Start()
    {
        kill_num = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CreatOneEnemy(BornPoint bp, Vector3 pos, int enemy_index)
    {
        if (enemy_index < 0 || enemy_index >= enemies_array.Length)
            return;
        // The clone's name is reset to the prefab name so that KillOneEnemy can match it back to
        // its index.
        GameObject go_temp = (GameObject)Object.Instantiate(enemies_array[enemy_index]);
        go_temp.transform.position = pos;
        go_temp.transform.localRotation *= Quaternion.Euler(0, Random.Range(0f, 360f), 0);
        go_temp.transform.parent = gameObject.transform;
        go_temp.name = enemies_array[enemy_index].name;
        go_temp.GetComponent<Enemy>().index = enemy_index;
        go_temp.GetComponent<Enemy>().born_point = bp;
        MarkTargetEnemies(go_temp);
    }

    // 杀死一个敌人
    // 参数：被杀死的敌人的名称(名称就是索引)
    public void KillOneEnemy(string enemy_name)
    {
        if (enemy_name == null)
            return;
        // The lookup is by name, so prefab names must be distinct; an unknown name adds no score
        // but still counts toward kill_num.
        for (int i = 0; i < enemies_array.Length; i++)
        {
            if (enemies_array[i].name == enemy_name)
            {
                // 增加积分
                MainUI.AddKillNum(i);
                break;
            }
        }
        kill_num++;
        // In mode 2 the game ends on exactly the third kill.
        if (MainUI.selected_mode == 2 && kill_num == 3)
        {
            UI.Instance.ShowGameOver(true, 5);
        }
    }
    // 设置目标敌人标记
    public void MarkTargetEnemies(GameObject gobj)
    {
        if (!gobj)
            return;
        // Every enemy gets marker type 2, and in mode 1 the one whose name matches the target kind
        // is changed to 4.
        gobj.GetComponent<NJGMapItem>().type = 2;

        if (MainUI.selected_mode == 1)
        {
            string str_enemy = TargetEnemyName();
            if (str_enemy != null)
            {
                if (gobj.name == str_enemy)
                    gobj.GetComponent<NJGMapItem>().type = 4;

            }
        }
    }

    public string TargetEnemyName()
    {
        // Returns null when MainUI reports no target index.
        if (MainUI.TargetEnemyIndex() < 0)
            return null;
        return enemies_array[MainUI.TargetEnemyIndex()].name;
    }
}
