/*
 * On each left click, finds the 2D collider under the mouse with a zero-length raycast and, if its
 * object is tagged Tower, upgrades that tower through its TowerController.
 */
using UnityEngine;

public class SelectortController : MonoBehaviour
{
    
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePosition), Vector2.zero);
            
            if (hit && hit.transform.gameObject.CompareTag("Tower"))
            {
                hit.transform.gameObject.GetComponent<TowerController>().UpgradeTower();
                Debug.Log("Tower Upgraded");

            }
        }
    }
}
