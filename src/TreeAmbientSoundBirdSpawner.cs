using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TreeAmbientSoundBirdSpawner : MonoBehaviour
{
    public FloatRange numBirdsToSpawn;
    public List<TreeAmbientSoundBirdTypePrefab> birdPrefabs;

    private List<TreeBirdFlyAwayController> birds;
    private AmbientTreeController treeController;


    public TreeAmbientSoundBirdSpawner()
    {
        this.birds = new List<TreeBirdFlyAwayController>();
    }


    public void Setup(AmbientTreeController treeController)
    {
        this.treeController = treeController;
    }

    public void WasShotByPlayer()
    {
        foreach (var bird in birds)
        {
            bird.FlyAway();
        }
    }

    public void SpawnBirds()
    {
        // The count is one draw from numBirdsToSpawn.
        var numBirds = numBirdsToSpawn.GetRandom();
        for (var i = 0; i < numBirds; i++)
        {
            // Choose the random bird type and get the corresponding prefab.
            var birdTypes = (TreeAmbientSoundBirdType[])System.Enum.GetValues(typeof(TreeAmbientSoundBirdType));
            var birdType = birdTypes.ToList().RandomElement();
            // First throws if no prefab entry matches the chosen enum value, so birdPrefabs needs
            // an entry for every bird type.
            var birdPrefab = birdPrefabs.First(x => x.birdType == birdType).prefab;
            // Instantiate the bird at a position in the tree.
            var position = transform.position + (Vector3.up * Random.Range(2.5f, 3));
            var go = Instantiate(birdPrefab, position, Quaternion.identity);
            // Birds are kept in the birds list, so entries may point at destroyed objects once
            // garbage is cleared.
            Singleton<LocalSettings>.instance.PutObjectInGarbage(go.transform);
			
            // Store the obj off so we can tell it to fly away when shot.
            birds.Add(go.GetComponent<TreeBirdFlyAwayController>());
        }
    }

    public bool HasBirdsInTree()
    {
        // Dead or flown-away birds stay in the list; only live perched ones count.
        return birds.Exists(x => x.IsAlive() && !x.HasFlownAway());
    }
}
