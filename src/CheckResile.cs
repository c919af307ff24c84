/*
 * Trigger that sends "Resile" to this object and each of its ancestors when it touches terrain on
 * layer 9: once on entry, then again on every physics step while the overlap lasts.
 */
using UnityEngine;
public class CheckResile : MonoBehaviour
{
    const int terrain_layer = 9;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == terrain_layer)
        {
            SendMessageUpwards("Resile");
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == terrain_layer)
        {
            SendMessageUpwards("Resile");
        }
    }
}
