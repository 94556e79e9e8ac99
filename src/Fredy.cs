using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player character; it changes floor one unit at a time and fires only while its floor has
/// enemies.
/// </summary>
public class Fredy : MonoBehaviour
{
    private GameMaster gm;
    public AudioClip[] Gritos;
    private AudioSource au;
    public AudioSource au2;
    public int PisoActual;
    public float Cadencia;
    private float nextCheck;

    //botones
    public Button FlechaArriba;
    public Button FlechaAbajo;
    private Animator anim;
    public GameObject Proyectil;
    public Transform PuntoDisparo;
    public GameObject Power;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        au = GetComponent<AudioSource>();
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameMaster>();
        SetBotones();
        ComprobarPiso();
    }

    // Update is called once per frame
    void Update()
    {

        //Disparar
        if (Time.time > nextCheck) {
            // PisoActual indexes CantEnemyFilas, so that list needs at least five entries for
            // floors 0 to 4.
            if (gm.CantEnemyFilas[PisoActual] != 0) {//si la cantidad de eneemigo por piso es diferente de 0 que dispare, si no hay enemigo que no dispare
                Disparar();
            }
            nextCheck = Time.time + Cadencia;
        }
        //prueba con pc
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) {
            Arriba();
        }
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow)) {
            Abajo();
        }
    }
    void SetBotones() {
        FlechaArriba.onClick.AddListener(delegate { Arriba(); });
        FlechaAbajo.onClick.AddListener(delegate { Abajo(); });
    }
    void Arriba() {
        au2.Play();//sonido cambio de piso
        // Limits keep y between 0 and -4, the five floors; the switch sound plays even when the
        // move is blocked.
        if (transform.position.y < 0.0f) {//colocar limite
            transform.position += new Vector3(0f, 1f, 0f);//subir
        }
        ComprobarPiso();//comprobar en que piso estas
    }
    void Abajo() {
        au2.Play();//sonido cambio de piso
        if (transform.position.y > -4f) {//colocar limite
            transform.position += new Vector3(0f, -1f, 0f);//bajar
        }
        ComprobarPiso();//comprobar en que piso estas
    }
    void Disparar() {
        gm.SonidoPlay(1);
        anim.SetBool("Shoot", true);//animar cerdo
        GameObject shootobj = Instantiate(Proyectil, PuntoDisparo.transform.position, this.transform.rotation); //crear pedo
        shootobj.GetComponent<Rigidbody2D>().AddForce(transform.right * 150, ForceMode2D.Force);//empujar el objeto hacia derecha
        Destroy(shootobj, 5);

    }
    public void CancelAnim() {
        anim.SetBool("Shoot", false);
    }
    public void ComprobarPiso() {//revisar en que piso estas y colocar todos los gameobject del cerdo en la capa fila
        // Exact float comparison only holds because y moves in whole steps of 1 from an integer
        // start; any other y keeps the previous floor.
        if (transform.position.y == 0) {
            PisoActual = 0;
        }
        else if (transform.position.y == -1) {
            PisoActual = 1;
        }
        else if (transform.position.y == -2) {
            PisoActual = 2;
        }
        else if (transform.position.y == -3) {
            PisoActual = 3;
        }
        else if (transform.position.y == -4) {
            PisoActual = 4;
        }

        //ordenar por capa todos los componentes spriteRender del cerdo
        SpriteRenderer[] sp = gameObject.GetComponentsInChildren<SpriteRenderer>();
        // Floor 0 maps to sorting layer "Fila1", floor 4 to "Fila5"; those layers must exist.
        string TextCapa = "Fila" + (PisoActual + 1);
        foreach (SpriteRenderer childSR in sp)
            childSR.sortingLayerName = TextCapa;//cambiar la capa de los componentes hijos del cerdo que contengan spriterender
    }

    public void GritoFredy() {
        // Index 0 is skipped, then the played clip is swapped into slot 0, so the same scream
        // never plays twice in a row. Needs at least two clips, since Range(1, 1) returns 1 and is
        // out of bounds.
        int RandGrito = Random.Range(1, Gritos.Length);
        au.clip = Gritos[RandGrito];
        au.PlayOneShot(au.clip);//reproduce una vez
        Gritos[RandGrito] = Gritos[0];
        Gritos[0] = au.clip;//el sonido comun cambiarlo por el ultimo que se escucho
    }
}
