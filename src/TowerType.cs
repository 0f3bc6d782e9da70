/*
 * Lists the five tower kinds, numbered from zero in declared order.
 */
using UnityEngine;

public enum TowerType {
    BasicTower, SlowTower, MissileTower, SniperTower, LaserTower
}
