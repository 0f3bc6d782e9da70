/*
 * Draws the sniper tower's reach as two rings in one LineRenderer: the first half of the points at
 * FireRange and the second half at MinimalFireRange, both read again each frame. Because the
 * points form a single line, one segment joins the outer ring's last point to the inner ring's
 * first.
 */
using UnityEngine;

public class SniperTowerRadiusRenderer : MonoBehaviour {
    
    private float theta_scale = 0.0025f;
    private int size;
    private LineRenderer lineRenderer;
    private float radius = 3f;
    private CircleCollider2D rangeCollider;
    private SniperTowerController sniperTowerController;

    /// <summary>
    /// Set by SniperTowerController.showRange; when it is false, the line is disabled.
    /// </summary>
    public bool isVisible = true;

    void Start() {
        sniperTowerController = GetComponent<SniperTowerController>();
    }

    void Awake() {
        // With theta_scale 0.0025, 2π/0.0025 ≈ 2513.3 truncates to 2513, and one more gives 2514
        // points, 1257 for each ring.
        float sizeValue = (2.0f * Mathf.PI) / theta_scale;
        size = (int) sizeValue;
        size++;
        lineRenderer = gameObject.GetComponent<LineRenderer>();
        lineRenderer.startWidth = 0.05f;
        lineRenderer.endWidth = 0.05f;
        lineRenderer.positionCount = size;
    }

    void Update() {
        if(isVisible) {
            Vector3 pos;
            float theta = 0f;
            radius = sniperTowerController.FireRange;
            int i = 0;
            for(; i < size / 2; i++) {
                theta += (2.0f * Mathf.PI * theta_scale);
                float x = radius * Mathf.Cos(theta);
                float y = radius * Mathf.Sin(theta);

                x += gameObject.transform.position.x;
                y += gameObject.transform.position.y;
                pos = new Vector3(x, y, 0);
                lineRenderer.SetPosition(i, pos);
            }
            radius = sniperTowerController.MinimalFireRange;

            for(; i < size; i++) {
                theta += (2.0f * Mathf.PI * theta_scale);
                float x = radius * Mathf.Cos(theta);
                float y = radius * Mathf.Sin(theta);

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
