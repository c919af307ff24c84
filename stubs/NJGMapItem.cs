// Stand-in for the minimap plug-in's map item: the marker kind only (2 enemy, 4 adventure
// target). Drawing the map is a renderer's work and is not rebuilt.
using UnityEngine;

public class NJGMapItem : MonoBehaviour
{
    public int type;
}
