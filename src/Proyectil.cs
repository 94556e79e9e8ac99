using UnityEngine;
/// <summary>
/// Fredy's projectile; the enemy it hits takes its Damage and shows destroyPart.
/// </summary>
public class Proyectil : MonoBehaviour {
    public int Damage = 50;
    public GameObject destroyPart;
}
