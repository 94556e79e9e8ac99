using UnityEngine;
/// <summary>
/// Board tile; UnidadPos holds the unit placed on it, NumPiso its row from 1 to 5.
/// </summary>
public class Piso : MonoBehaviour {
    public GameObject UnidadPos;
    public int NumPiso;
}
