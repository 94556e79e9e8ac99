using UnityEngine;
/// <summary>
/// Unit placed on a board tile; it blocks the enemies that touch it until its Salud runs out.
/// </summary>
public class Unidad : MonoBehaviour {
    public int Precio;
    public float Enfriamiento;
    public int Salud = 100;
    public int PisoActual;

    public void SumaSalud(int cant) {
        Salud += cant;
        if (Salud <= 0) {
            Destroy(gameObject);//el cuadro queda libre
        }
    }
}
