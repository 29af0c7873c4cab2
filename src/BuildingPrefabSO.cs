/*
 * Asset holding the structure and weapon prefab arrays, edited in the inspector.
 */
using UnityEngine;

[CreateAssetMenu]
public class BuildingPrefabSO : ScriptableObject
{
    // Build Manager
    [SerializeField]
    public GameObject[] structureList;
    [SerializeField]
    public GameObject[] weaponList;
}
