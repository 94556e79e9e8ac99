/*
 * Moves an object left at Velocidad units per second and flashes its sprites between magenta and
 * white every Cadencia seconds. The GameMaster is looked up by the GM tag in Start. When the
 * object touches a collider tagged Finish, it calls Power on that GameMaster and then destroys
 * itself.
 */
using UnityEngine;

public class Aliado : MonoBehaviour {
    public int PisoActual;
    private float nextCheck;
    public float Velocidad = 0.8f;
    private bool ColorAct;
    private GameMaster gm;
    private SpriteRenderer sp;
    public float Cadencia = 1F;

    private void Start() {
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameMaster>();
        sp = GetComponent<SpriteRenderer>();
    }

    void Update() {

        transform.Translate(Vector2.left * Velocidad * Time.deltaTime);


        //COLOR
        if (Time.time > nextCheck) {
            // ColorAct flips once per interval, so with Cadencia 1 the sprites stay magenta for
            // one second, then white for one second.
            ColorAct = !ColorAct;
            if (ColorAct) {
                ColorMagenta();
            }
            else {
                ColorOri();//original
            }
            nextCheck = Time.time + Cadencia;
        }

    }


    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Finish") {
            gm.Power();
            Destroy(this.gameObject);
        }
    }

    void ColorMagenta() {
        SpriteRenderer[] sp = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer childSR in sp)
            childSR.color = Color.magenta;//cambiar el color de los hijos
    }
    void ColorOri() {
        SpriteRenderer[] sp = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer childSR in sp)
            childSR.color = Color.white;
    }
}
