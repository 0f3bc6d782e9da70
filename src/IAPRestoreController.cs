using UnityEngine;
using UnityEngine.UI;
using static Constants;

public class IAPRestoreController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Only Android hides the restore button; every other platform keeps it.
        if(Application.platform == RuntimePlatform.Android)
        {
            this.gameObject.SetActive(false);
        }
    }
}
