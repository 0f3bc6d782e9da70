/*
 * Acts as the trigger at the end of the route. A collider tagged "Creep" that enters plays this
 * object's sound, is deactivated at once and destroyed a second later, and BaseGameController on
 * GameController is told the finish was reached.
 */
using UnityEngine;

public class FinishPointController : MonoBehaviour
{
    public GameObject GameController;
    private AudioSource audioPlayer;

    void Start()
    {
        audioPlayer = GetComponent<AudioSource>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Creep"))
        {
            KillCreep(collision.gameObject);
            ScoreCreepPoint();
        }
    }

    private void KillCreep(GameObject creep)
    {
        audioPlayer.Play();
        creep.SetActive(false);
        Destroy(creep, 1);
    }

    private void ScoreCreepPoint()
    {
        this.GameController.GetComponent<BaseGameController>().FinishReached();
    }
}
