/*
 * Spawns waves of creeps and counts kills. SpawnAnotherWave starts a coroutine that waits
 * StartWait seconds, then creates CreepsCount creeps at the spawn point, SpawnPeriod seconds
 * apart, and links each to the finish point and the game field. Each physics step deactivates dead
 * creeps that are still active, destroys them a second later and adds them to the on-screen kill
 * count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{   
    // refs
    public GameObject SpawnPoint;
    public GameObject FinishPoint;
    public GameObject CreepReference;
    public GameObject GameField;
    public Text KilledCreepsCountText;

    // fields
    public int CreepsCount;
    public float SpawnPeriod;
    public int WavesCount;
    public float WaveDuration;
    public float StartWait;
    public GameObject GUIReference;

    private int killedCreepsCount;

    void Start()
    {
        killedCreepsCount = 0;
    }

    void Update()
    {

    }

    private void FixedUpdate()
    {
        CheckCreepDeath();
    }

    private IEnumerator SpawnCreeps(int creepsCount)
    {
        yield return new WaitForSeconds(StartWait);

        for (int i = 0; i < creepsCount; i++)
        {
            GameObject creep = Instantiate(CreepReference, SpawnPoint.transform.position, new Quaternion());

            // set the target for the creep (for the whole life of the creep!)
            CreepController creepController = creep.GetComponent<CreepController>();
            creepController.FinishReference = FinishPoint;
            creepController.GameField = GameField;


            // The wait also follows the last spawn, so the coroutine ends SpawnPeriod seconds
            // after the final creep.
            yield return new WaitForSeconds(SpawnPeriod);
        }
    }

    public void SpawnAnotherWave()
    {
        StartCoroutine(SpawnCreeps(CreepsCount));
    }

    public void CheckCreepDeath()
    {
        GameObject[] creepObjects = GameObject.FindGameObjectsWithTag("Creep");

        foreach (var creep in creepObjects)
        {
            // The active check counts each creep only once during the second before it is
            // destroyed.
            if (creep.GetComponent<CreepController>().IsAlive() == false && creep.activeInHierarchy == true)
            {                
                creep.gameObject.SetActive(false);
                Destroy(creep.gameObject, 1);
                killedCreepsCount++;
                KilledCreepsCountText.text = killedCreepsCount.ToString();
            }
        }

    }
}
