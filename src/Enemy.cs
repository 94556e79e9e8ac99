using UnityEngine;
/// <summary>
/// Enemy walks left until it touches a "Unidad", then stands and hits that unit every Cadencia
/// seconds.
/// </summary>
public class Enemy : MonoBehaviour {
    public int Tipo;
    public int Salud = 100;
    public int Damage = 18;
    private bool Quieto;
    public Unidad Unit;
    public float Velocidad = 0.8f;
    public int PisoActual;
    private float nextCheck;
    private GameMaster gm;
    private SpriteRenderer sp;
    public GameObject destroyPart;
    public float Cadencia = 1F;
    private Animator anim;
    // Start is called before the first frame update
    void Start() {
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameMaster>();
        sp = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {

        if (!Quieto) {
            // The attack flag is reset every frame while walking, so resuming after a unit dies
            // also stops the attack animation.
            anim.SetBool("Atack", false);
            transform.Translate(Vector2.left * Velocidad * Time.deltaTime);
        }
        else {
            anim.SetBool("Atack", true);
            if (Time.time > nextCheck) {
                Disparar();
                nextCheck = Time.time + Cadencia;
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Finish") {
            gm.PerderPartida();
            Destroy(this.gameObject);
        }
        if (col.gameObject.tag == "Shoot") {
            // Reads the projectile's Damage before the projectile is destroyed below.
            SumaSalud(-col.gameObject.GetComponent<Proyectil>().Damage);//restar salud y destruir el proyectil y efecto explosion
            GameObject part = col.GetComponent<Proyectil>().destroyPart;//particula para despues de destruir la bala
            GameObject partDes = Instantiate(part, col.transform.position, this.transform.rotation);// crear la particula despues de disparar
            // Each hit scores, even a hit that does not kill.
            gm.SumarPuntos(3, Tipo);//puntos por disparar
            Destroy(partDes, 1);//destruir la particula
            Destroy(col.gameObject);//destrir bala
        }
        // Only the last unit touched is kept; a second unit replaces the first target.
        if (col.gameObject.tag == "Unidad") {
            Unit = col.gameObject.GetComponent<Unidad>();
            Quieto = true;
        }
    }


    public void SumaSalud(int cant) {
        Salud += cant;
        gm.SonidoPlay(0);//sonido grito
        //DAÑO
        SpriteRenderer[] sp = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer childSR in sp)
            childSR.color = Color.red;
        // The red tint is undone after half a second by name, so renaming ColorOri silently leaves
        // the enemy red.
        Invoke("ColorOri", 0.5f);
        // Only the hit that brings Salud to 0 or below kills, so a hit within the 0.2 s before
        // removal does not repeat the score and kill effects.
        if (Salud <= 0 && Salud - cant > 0) {
            GameObject p = GameObject.FindGameObjectWithTag("Player");
            p.GetComponent<Fredy>().GritoFredy();//grito fredy
            gm.ActualizarListaE();//actualizar lista enemigo
            gm.SumarPuntos(10, Tipo * 2);//sumar punto al morir
            GameObject des = Instantiate(destroyPart, transform.position, transform.rotation);//crea la particula al morir enemigo
            Destroy(des, 1);
            Destroy(gameObject, 0.2f);
        }
    }

    void ColorOri() {
        SpriteRenderer[] sp = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer childSR in sp)
            childSR.color = Color.white;
    }

    void Disparar() {
        if (Unit != null) {
            Unit.SumaSalud(-Damage);
        }
        else {
            // A destroyed unit compares equal to null here, so the enemy resumes walking on its
            // next attack tick.
            Quieto = false;
        }
    }
}
