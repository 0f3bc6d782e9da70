/*
 * Draws the radius of the CircleCollider2D on the same object as a LineRenderer loop each frame
 * while isVisible is true, and turns the line off otherwise. Awake sizes the line once, before
 * Start looks up the collider. Update reads the collider radius again every frame, so a changed
 * radius shows at once.
 */
using UnityEngine;

public class ColliderRenderer : MonoBehaviour {
    
    private float theta_scale = 0.01f;
    private int size;
    private LineRenderer lineRenderer;
    private float radius = 3f;
    private CircleCollider2D rangeCollider;

    public bool isVisible = true;

    void Start() {
        rangeCollider = gameObject.GetComponent<CircleCollider2D>();
        
        if(rangeCollider == null) {
            Debug.Log("Collider not set on " + gameObject.name);
        }
    }

    void Awake() {
        // With theta_scale 0.01, 2π/0.01 ≈ 628.3 truncates to 628, and one more point gives 629
        // positions.
        float sizeValue = (2.0f * Mathf.PI) / theta_scale;
        size = (int) sizeValue;
        size++;
        lineRenderer = gameObject.GetComponent<LineRenderer>();
        lineRenderer.startWidth = 0.1f;
        lineRenderer.endWidth = 0.1f;
        lineRenderer.positionCount = size;
    }
    
    void Update() {
        if(isVisible) {
            radius = rangeCollider.radius;
                
            Vector3 pos;
            float theta = 0f;
            for(int i = 0; i < size; i++) {
                theta += (2.0f * Mathf.PI * theta_scale);
                float x = radius * Mathf.Cos(theta);
                float y = radius * Mathf.Sin(theta);

                // Points are offset by the object's world position, so the line follows the object
                // as it moves.
                x += gameObject.transform.position.x;
                y += gameObject.transform.position.y;
                pos = new Vector3(x, y, 0);
                lineRenderer.SetPosition(i, pos);
            }

            lineRenderer.enabled = true;
        } else {
            lineRenderer.enabled = false;
        }
    }
}
