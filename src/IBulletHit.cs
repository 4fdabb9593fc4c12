/*
 * Contract for objects that take damage, optionally with raycast hit data.
 */
using UnityEngine;

public interface IBulletHit { void Damage(int damage = 0, RaycastHit hit = new RaycastHit()); }
