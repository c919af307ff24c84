/*
 * Spawns a random herd of animals around this object when the scene starts and parents them under
 * it; the static Instance keeps the first Animals component to wake.
 */
using UnityEngine;
public class Animals : MonoBehaviour
{
    public GameObject[] animals_array = new GameObject[13];
    public const int max_count = 8;
    public static Animals Instance;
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
        // Integer Random.Range excludes its upper bound, so 4 to 7 animals are made, each with a
        // random prefab and placed within 25 units horizontally at this object's height.
        int num = Random.Range(4, max_count);
        for (int i = 0; i < num; i++)
        {
            Vector3 pos = transform.position + Random.insideUnitSphere * 25;
            pos.y = transform.position.y;
            CreatOneAnimal(pos, Random.Range(0, animals_array.Length));
        }
        // Sets the game back to normal speed.
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CreatOneAnimal(Vector3 pos, int animal_index)
    {
        // Out-of-range indexes are ignored; each clone takes the prefab's name without the
        // "(Clone)" suffix and gets a random yaw.
        if (animal_index < 0 || animal_index >= animals_array.Length)
            return;
        GameObject go_temp = (GameObject)Object.Instantiate(animals_array[animal_index]);
        go_temp.transform.position = pos;
        go_temp.transform.localRotation *= Quaternion.Euler(0, Random.Range(0f, 360f), 0);
        go_temp.name = animals_array[animal_index].name;
        go_temp.transform.parent = gameObject.transform;
    }
}
