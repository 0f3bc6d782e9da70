/*
 * Spins the turret about the z axis at TurretRotationSpeed degrees per second, independent of
 * frame rate.
 */
using UnityEngine;

public class SlowTowerTurretController : MonoBehaviour
{
    public float TurretRotationSpeed;

    void Update()
    {
        transform.Rotate(Vector3.forward, Time.deltaTime * TurretRotationSpeed);
    }
}
