/*
 * Drives an orthographic 2D camera from touch input and fits it to the screen. Start applies the
 * saved mute and volume preferences to the audio mixer. Each Update pans on a one-finger drag over
 * the play field and zooms on a two-finger pinch. Each LateUpdate re-fits the orthographic size
 * and the UI canvas reference resolution whenever the screen aspect changes. Zoom and the aspect
 * fit change Camera.main, but panning moves this object's transform, so panning only moves the
 * view when this component is on the main camera.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.UI;

public class CommonCameraController : MonoBehaviour
{
    public AudioMixer GlobalAudioMixer;
    public GameObject PlayFieldReference;
    public CanvasScaler GameInterface;
    public bool IsScrollable;
    public bool IsZoomable;
    public float Speed;
    public float BoundaryX;
    public float BoundaryY;
    /// <summary>
    /// Turns the per-frame change in pinch distance, in pixels, into a change of orthographic size
    /// per second.
    /// </summary>
    public float OrthoZoomSpeed = 0.2f;

    /// <summary>
    /// MinZoom and MaxZoom clamp only pinch zooming; the aspect fit can set a larger size, such as
    /// 10.4, which the first pinch then snaps down to 8.5.
    /// </summary>
    public float MinZoom = 0.2f;
    public float MaxZoom = 8.5f;

    /// <summary>
    /// Last aspect seen; it starts at 0, so the first LateUpdate always applies the fit.
    /// </summary>
    private float aspc;

    void Start()
    {
        SetSoundAndMusicVolume();
    }

    private void SetSoundAndMusicVolume()
    {
        // A missing key reads as 0, which means unmuted; any non-zero value mutes both groups at
        // -80.
        if (PlayerPrefs.GetInt(Constants.PlayerPrefAllSoundsMute) != 0)
        {
            GlobalAudioMixer.SetFloat("MusicVolume", -80.0f);
            GlobalAudioMixer.SetFloat("SoundVolume", -80.0f);
        }
        else
        {
            // Stored floats go straight to the exposed mixer parameters, so they must already be
            // in the parameter's units; a missing key gives 0.
            GlobalAudioMixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat(Constants.PlayerPrefMusicVolumeKeyName));
            GlobalAudioMixer.SetFloat("SoundVolume", PlayerPrefs.GetFloat(Constants.PlayerPrefSoundVolumeKeyName));
        }
    }

    void Update()
    {
        // The one-touch test keeps a pinch from also panning; ZoomCamera does its own two-touch
        // check.
        if(IsScrollable && Input.touchCount == 1)
        {
            ScrollCamera();
        }

        if(IsZoomable)
        {
            ZoomCamera();
        }     

    }

    void LateUpdate()
    {
        CheckCameraAspect();
    }

    private void CheckCameraAspect()
    {
        // An exact comparison is enough here, since it only detects a change from the cached
        // value.
        if (aspc != Camera.main.aspect)
        {
            aspc = Camera.main.aspect;
            Debug.Log("Camera aspect ratio set to: " + aspc);

            // Any aspect not matched below keeps the 16:9 defaults of 7.8 and 1920x1080; 1920x1080
            // itself gives 1.777778 and the same 7.8.
            float cameraOrthoSize = 7.8f; //16 by 9
            Vector2 referenceResolution = new Vector2(1920, 1080);
            GameInterface.referenceResolution = referenceResolution;

            if (Mathf.Approximately(aspc, 1.777778f)) // 16 by 9
                cameraOrthoSize = 7.8f;
            if (Mathf.Approximately(aspc, 1.333333f))
                cameraOrthoSize = 10.4f; //4 by 3
            if (Mathf.Approximately(aspc, 1.6f)) // 16 by 10 
                cameraOrthoSize = 8.7f;
            if (Mathf.Approximately(aspc, 1.706667f))
                cameraOrthoSize = 8.15f;
            if (Mathf.Approximately(aspc, 1.3339844f))// other 4 by 3
                cameraOrthoSize = 10.7f;
            // 2436x1125 gives about 2.16533, so that screen gets size 7.5 and a matching reference
            // resolution.
            if (Mathf.Approximately(aspc, 2.1653333f))// other iphone X
            {
                cameraOrthoSize = 7.5f;
                referenceResolution = new Vector2(2436, 1125);
            }

            Debug.Log("Setting camera Ortho Size to : " + cameraOrthoSize);
            Debug.Log("Setting Canvas reference resolution to : " + referenceResolution.ToString());

            Camera.main.orthographicSize = cameraOrthoSize;
            GameInterface.referenceResolution = referenceResolution;

            // Sends one analytics event for each aspect change, with the values built into the
            // event name.
            Analytics.CustomEvent("Camera Settings >>> aspect ratio : " + aspc + "; orthosize : " + cameraOrthoSize + " referenceResolution : " + referenceResolution.ToString());

        }
    }

    private void ZoomCamera() {

        if (Input.touchCount == 2)
        {
            // get current touch positions
            Touch tZero = Input.GetTouch(0);
            Touch tOne = Input.GetTouch(1);

            // get touch position from the previous frame
            Vector2 tZeroPrevious = tZero.position - tZero.deltaPosition;
            Vector2 tOnePrevious = tOne.position - tOne.deltaPosition;

            float oldTouchDistance = (tZeroPrevious - tOnePrevious).magnitude;
            float currentTouchDistance = (tZero.position - tOne.position).magnitude;

            // When the fingers move apart the difference is negative, so the size shrinks and the
            // view zooms in; for example, 100 to 120 px at speed 0.2 and a 0.016 s frame changes
            // the size by -0.064.
            float deltaDistance = oldTouchDistance - currentTouchDistance;
            Camera.main.orthographicSize += deltaDistance * OrthoZoomSpeed * Time.deltaTime;

            // set min and max values
            Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, MinZoom, MaxZoom);
        }
    }

    private void ScrollCamera()
    {
        if(Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Touch touch = Input.GetTouch(0);
                Vector2 touchWorldPosition = Camera.main.ScreenToWorldPoint(touch.position);
                // A zero-direction ray reports only the collider under the touch point, so panning
                // happens only when that collider is PlayFieldReference.
                RaycastHit2D hit = Physics2D.Raycast(touchWorldPosition, Vector2.zero);

                if (hit && hit.transform.gameObject == PlayFieldReference)
                {
                    var deltaPosition = touch.deltaPosition;
                    // The camera moves against the finger delta so the field follows the finger;
                    // the result is then clamped to plus or minus BoundaryX and BoundaryY, keeping
                    // z.
                    transform.Translate(-deltaPosition.x * Speed * Time.deltaTime, -deltaPosition.y * Speed * Time.deltaTime, 0);

                    var valueX = Mathf.Clamp(transform.position.x, -BoundaryX, BoundaryX);
                    var valueY = Mathf.Clamp(transform.position.y, -BoundaryY, BoundaryY);
                    transform.position = new Vector3(valueX, valueY, transform.position.z);
                }
             }
        }
    }

    public void SetUnscrollable()
    {
        IsScrollable = false;
    }

    public void SetScrollable()
    {
        IsScrollable = true;
    }
}
