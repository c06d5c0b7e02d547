/*
 * Scatters random copies of the given prefabs over a grid of integer cells, as children of this
 * object. Each cell is kept with probability spawnChance, jittered within a circle of radius
 * randomness cells, then scaled by spawnSeperation into local space.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public bool generateOnStart = true;
    public GameObject[] objects;
    public RectInt spawnCount;
    public float spawnSeperation;
    public float randomness;
    [Range(0f, 1f)]
    public float spawnChance;

    void Start()
    {
        if (generateOnStart)
        {
            Generate();
        }
    }

    public void Generate()
    {
        // RectInt(0,0,3,2) yields six cells, x 0..2 and y 0..1, because its upper edges are
        // excluded.
        foreach (var pos in spawnCount.allPositionsWithin)
        {
            // With spawnChance 0.25, any draw above 0.25 skips the cell, so about a quarter of the
            // cells are filled.
            if (Random.value > spawnChance)
            {
                continue;
            }
            Vector2 spawnPos = pos;
            spawnPos += Random.insideUnitCircle * randomness;
            Vector3 pos3d = new Vector3(spawnPos.x, 0f, spawnPos.y);
            // Scaling after jittering makes randomness a fraction of a cell, not a distance in
            // units.
            pos3d *= spawnSeperation;

            var inst = Instantiate(objects[Random.Range(0, objects.Length)], transform, false);
            inst.transform.localPosition = pos3d;
            inst.transform.localRotation = Quaternion.identity;
        }
    }

    private void OnDrawGizmos()
    {
        
    }

    void Update()
    {
        
    }
}
