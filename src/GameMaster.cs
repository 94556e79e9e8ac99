/*
 * Runs one level of a lane-defence game: after a six-second delay it shows the board and starts a
 * one-second countdown, and it also spawns enemies into random rows, drops collectible resources
 * and lets the player place units bought from five cooldown buttons. Update drives the per-frame
 * work: enemy spawning while not in preparation, resource drops and the 0.4-second Verificar check
 * until the level is won, and click or touch input for collecting and placing. Verificar compares
 * the countdown with the wave thresholds and swaps the enemy list and spawn interval. When the
 * countdown reaches Final, every row is cleared and the best score is saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameMaster : MonoBehaviour
{
    [Header("PUNTOS")]
    public int Puntos;
    public Text PuntosTxt;

    [Header("MAPA")]
    public GameObject MapaObj;
    public GameObject[] Fila1;
    public GameObject[] Fila2;
    public GameObject[] Fila3;
    public GameObject[] Fila4;
    public GameObject[] Fila5;
    /// <summary>
    /// Per-row enemy counts rebuilt by ListaEnemigos; it needs at least five slots, indexed by the
    /// 0-based row stored in Enemy.PisoActual.
    /// </summary>
    public int[] CantEnemyFilas;

    [Header("RECURSO")]
    public int Recurso;
    public GameObject RecObj;

    private float nextCheckR;

    [Header("NIVEL")]
    public int NivelActual;
    /// <summary>
    /// Counts down by one each second once Inicio starts SumaTiempo; the wave and Final thresholds
    /// below are matched against this falling value.
    /// </summary>
    public int Tiempo;
    public Text TiempoT;
    public bool Preparacion;
    /// <summary>
    /// Countdown value at which spawning starts, using PrimerMPoder and PrimerMPoderMax as the
    /// minimum and maximum seconds between spawns.
    /// </summary>
    public int PrimerMomento;
    public float PrimerMPoder;
    public float PrimerMPoderMax;

    public int SegundoMomento;
    public float SegundoMPoder;
    public float SegundoMPoderMax;

    public int TercerMomento;
    public float TercerMPoder;
    public float TercerMPoderMax;
    /// <summary>
    /// Countdown value that ends the level in Verificar; it is matched with ==, so it must be a
    /// value the countdown actually reaches.
    /// </summary>
    public int Final;

    AudioSource au;
    public AudioSource au2;

    public AudioClip[] sonidos;


    [Header("SPAWNERS")]
    public GameObject[] Spawners;
    public GameObject[] EnemyList;
    public GameObject[] EnemyOleada1;
    public GameObject[] EnemyOleada2;
    public GameObject[] EnemyOleada3;
    public float TiempoSpawn = 3;
    public float TiempoSpawnEnd = 10;

    /// <summary>
    /// Time.time after which Spawn may create the next enemy.
    /// </summary>
    private float nextCheck;
    /// <summary>
    /// Row used by the previous spawn; it starts at 0, so a first roll of row 0 is always moved to
    /// another row.
    /// </summary>
    private int UltimaFila;

    [Header("PUNTO PERDER")]
    public GameObject[] PuntoPerder;

    [Header("UNIDADES")]
    public GameObject[] Unidades;
    GameObject PlayerObj;

    [Header("PANEL")]
    public GameObject Paneles;
    public Button PauseBtn;
    public Button ContinuarBtn;
    public Button SalirBtn;
    public Button SiguienteNivelBtn;

    bool isPause;

    public GameObject PauseObj;
    public GameObject SiguienteLvlObj;

    public Button[] PanelUnidad;
    public Image[] PanelUnidadImage;
    public Text[] PanelUnidadText;
    public Text RecursoText;
    public Text Cartel;

    public Button CancelarCompra;

    public GameObject ObjetoColocar;

    public Color ColorEnfria;
    public Color ColorNormal;

    bool EnfriaBoton1;
    bool EnfriaBoton2;
    bool EnfriaBoton3;
    bool EnfriaBoton4;
    bool EnfriaBoton5;

    /// <summary>
    /// Set once the level is won, which permanently stops SpawnRecurso and Verificar for this
    /// scene.
    /// </summary>
    bool verific = false;

    /// <summary>
    /// True while a unit has been picked from the panel and is waiting for a tile; NumUnit is the
    /// index into Unidades and PanelUnidad for that unit.
    /// </summary>
    bool Comprando;
    int NumUnit;

    private float nextCheckV;

    
    void Start()
    {
        au = GetComponent<AudioSource>();
        PlayerObj = GameObject.FindGameObjectWithTag("Player");
        SetBotones();
        SetText();
        PauseObj.SetActive(false);
        // The board, panels and countdown only appear after six seconds of scaled time.
        Invoke("Inicio", 6);

        nextCheck = Time.time + 2f;
        // Enemies may be spawned from two seconds in, if Preparacion is false, and the first
        // resource drops at twenty seconds.
        nextCheckR = Time.time + 20f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Preparacion)
        {
            Spawn();
        }

        // After the win, verific stays true, so resources stop dropping and the wave and button
        // checks stop too.
        if (verific == false)
        {
            SpawnRecurso();
            Verificar();
   
        }

        if(Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.transform != null)
            {
                if (hit.transform.tag == "Recurso")
                {
                    // A mouse click on a resource gives 50 resource and SumarPuntos(30,1), which
                    // adds 30 + 1*2 = 32 points. The touch path below gives only the resource.
                    SumarRecurso(50);
                    SumarPuntos(30,1);
                    Destroy(hit.transform.gameObject);
                  
                    
                }
            }
        }


        //ANDROID
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                RaycastHit2D hit = Physics2D.Raycast(Input.GetTouch(0).position, Vector2.zero);
                if (hit.transform != null)
                {
                    if (hit.transform.tag == "Recurso")
                    {
                        SumarRecurso(50);
                        Destroy(hit.transform.gameObject);

                    }
                }
            }
        }


        if (Comprando == true)
        {
            // The placement marker follows the raw screen position, not a world position.
            ObjetoColocar.transform.position = Input.mousePosition;

            if (Input.GetMouseButtonDown(0))
            {

                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Only clicks inside the board's world rectangle try a placement; SpawnRecurso
                // drops resources in the same x (-0.5, 9.5) and y (-4.5, 0.5) bounds.
                if (pos.x > -0.5f && pos.x < 9.5f && pos.y > -4.5f && pos.y < 0.5f)
                {

                    BuscarCuadroCrear();

                }
            }

            //ANDROID
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    if (pos.x > -0.5f && pos.x < 9.5f && pos.y > -4.5f && pos.y < 0.5f)
                    {
                        BuscarCuadroCrear();
                    }



                }
            }
        }
    }

    void Inicio()
    {
        MapaObj.SetActive(true);
        Paneles.SetActive(true);
        // The first SumaTiempo call happens at once, so the displayed countdown drops by one as
        // soon as the board appears.
        InvokeRepeating("SumaTiempo", 0, 1);
        Cartel.text = "PREPARACION";
        Invoke("CartelVacio", 3);
    }

    void SetBotones()
    {

        // PanelUnidad already holds Buttons, so GetComponent returns the same button. Each of the
        // five unit buttons is wired to its own BotonN handler.
        Button btn1 = PanelUnidad[0].GetComponent<Button>();
        btn1.onClick.AddListener(() => Boton1());

        Button btn2 = PanelUnidad[1].GetComponent<Button>();
        btn2.onClick.AddListener(() => Boton2());

        Button btn3 = PanelUnidad[2].GetComponent<Button>();
        btn3.onClick.AddListener(() => Boton3());

        Button btn4 = PanelUnidad[3].GetComponent<Button>();
        btn4.onClick.AddListener(() => Boton4());

        Button btn5 = PanelUnidad[4].GetComponent<Button>();
        btn5.onClick.AddListener(() => Boton5());

        Button btn6 = PauseBtn.GetComponent<Button>();
        // The pause and continue buttons both call Pause, which toggles, so either one can resume.
        btn6.onClick.AddListener(() => Pause());

        Button btn7 = ContinuarBtn.GetComponent<Button>();
        btn7.onClick.AddListener(() => Pause());

        Button btn8 = SalirBtn.GetComponent<Button>();
        btn8.onClick.AddListener(() => Salir());

        Button btn9 = SiguienteNivelBtn.GetComponent<Button>();
        btn9.onClick.AddListener(() => SiguienteNivel());

        Button btn10 = CancelarCompra.GetComponent<Button>();
        btn10.onClick.AddListener(() => Cancelarcompra());

    }

    #region SET
    /// <summary>
    /// Time.timeScale 0 also freezes Time.time and the pending Invoke calls, so spawn timers, the
    /// countdown and cooldowns all halt while paused.
    /// </summary>
    void Pause()
    {
        isPause = !isPause;
        if (isPause == true)
        {
            Time.timeScale = 0;
            PauseObj.SetActive(true);
        }
        else
        {
            Time.timeScale = 1;
            PauseObj.SetActive(false);
        }
    }

    void Salir()
    {
        // Time.timeScale outlives the scene, so a pause must not carry into the next one.
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }


    void GanasteNivel()
    {
        // Preparacion set back to true stops Spawn, and LimpiarFila then hits every enemy in the
        // five rows through SumaSalud.
        Preparacion = true;
        LimpiarFila(0);
        LimpiarFila(1);
        LimpiarFila(2);
        LimpiarFila(3);
        LimpiarFila(4);
        // The score screen opens three seconds later, after the GANASTE message has been shown.
        Invoke("Logros", 3);
        
    }

    private void Logros()
    {
        ActualizarPuntos();
        SiguienteLvlObj.SetActive(true);
    }


    void Boton1()
    {
        // The click sound plays even while the button is still cooling down.
        SonidoPlay(3);
        if (EnfriaBoton1 == false)
        {
            CancelarCompra.gameObject.SetActive(true);
            Comprando = true;
            ObjetoColocar.SetActive(true);
            ObjetoColocar.transform.position = PanelUnidad[0].transform.position;
            NumUnit = 0;
            // The cooldown starts at selection, not at placement, so cancelling the purchase does
            // not give the button back early. Its length is Enfriamiento on the unit prefab.
            EnfriaBoton1 = true;
            PanelUnidad[0].GetComponent<Image>().color = ColorEnfria;
            Invoke("EnfriaB1", Unidades[0].GetComponent<Unidad>().Enfriamiento);
        }
    }

    void EnfriaB1()
    {
        PanelUnidad[0].GetComponent<Image>().color = ColorNormal;
        EnfriaBoton1 = false;
    }

    void Boton2()
    {
        SonidoPlay(3);
        if (EnfriaBoton2 == false)
        {
            CancelarCompra.gameObject.SetActive(true);
            Comprando = true;
            ObjetoColocar.SetActive(true);
            ObjetoColocar.transform.position = PanelUnidad[1].transform.position;
            NumUnit = 1;
            EnfriaBoton2 = true;
            PanelUnidad[1].GetComponent<Image>().color = ColorEnfria;
            Invoke("EnfriaB2", Unidades[1].GetComponent<Unidad>().Enfriamiento);
        }

    }

    void EnfriaB2()
    {
        PanelUnidad[1].GetComponent<Image>().color = ColorNormal;
        EnfriaBoton2 = false;
    }

    void Boton3()
    {
        SonidoPlay(3);
        if (EnfriaBoton3 == false)
        {
            CancelarCompra.gameObject.SetActive(true);
            Comprando = true;
            ObjetoColocar.SetActive(true);
            ObjetoColocar.transform.position = PanelUnidad[2].transform.position;
            NumUnit = 2;
            EnfriaBoton3 = true;
            PanelUnidad[2].GetComponent<Image>().color = ColorEnfria;
            Invoke("EnfriaB3", Unidades[2].GetComponent<Unidad>().Enfriamiento);
        }
    }

    void EnfriaB3()
    {
        PanelUnidad[2].GetComponent<Image>().color = ColorNormal;
        EnfriaBoton3 = false;
    }

    void Boton4()
    {
        SonidoPlay(3);
        if (EnfriaBoton4 == false)
        {
            CancelarCompra.gameObject.SetActive(true);
            Comprando = true;
            ObjetoColocar.SetActive(true);
            ObjetoColocar.transform.position = PanelUnidad[3].transform.position;
            NumUnit = 3;
            EnfriaBoton4 = true;
            PanelUnidad[3].GetComponent<Image>().color = ColorEnfria;
            Invoke("EnfriaB4", Unidades[3].GetComponent<Unidad>().Enfriamiento);
        }
    }

    void EnfriaB4()
    {
        PanelUnidad[3].GetComponent<Image>().color = ColorNormal;
        EnfriaBoton4 = false;
    }

    void Boton5()
    {
        SonidoPlay(3);
        if (EnfriaBoton5 == false)
        {
            CancelarCompra.gameObject.SetActive(true);
            Comprando = true;
            ObjetoColocar.SetActive(true);
            ObjetoColocar.transform.position = PanelUnidad[4].transform.position;
            NumUnit = 4;
            EnfriaBoton5 = true;
            PanelUnidad[4].GetComponent<Image>().color = ColorEnfria;
            Invoke("EnfriaB5", Unidades[4].GetComponent<Unidad>().Enfriamiento);
        }

    }

    void EnfriaB5()
    {
        PanelUnidad[4].GetComponent<Image>().color = ColorNormal;
        EnfriaBoton5 = false;
    }

    /// <summary>
    /// Also called after a successful placement, which ends buying mode. Nothing is refunded, since
    /// resources are only spent in BuscarCuadroCrear.
    /// </summary>
    void Cancelarcompra()
    {
        SonidoPlay(3);
        CancelarCompra.gameObject.SetActive(false);
        Comprando = false;
        ObjetoColocar.SetActive(false);
    }


    void SetText()
    {

        RecursoText.text = "R: " + Recurso;
        PuntosTxt.text = "Puntos: " + Puntos;
    }

    #endregion

    /// <summary>
    /// Tipo adds twice its value on top of Cantidad; placing unit index 3 calls SumarPuntos(10, 6),
    /// giving 10 + 12 = 22 points.
    /// </summary>
    public void SumarPuntos(int Cantidad, int Tipo)
    {
        Puntos += Tipo * 2 + Cantidad;
        PuntosTxt.text = "Puntos: " + Puntos;
    }

    #region SPAWN

    void Spawn()
    {
        if (Time.time > nextCheck)
        {

            // Each roll is uniform over all spawners and over the enemy list of the current wave.
            int rndSpawner = Random.Range(0, Spawners.Length);
            int rndenemy = Random.Range(0, EnemyList.Length);


            if (UltimaFila == rndSpawner)
            {
                // When the roll repeats the last row, it moves on by 1 to Length-1 rows, so the new
                // row is any of the others.
                rndSpawner = (rndSpawner + Random.Range(1, Spawners.Length)) % Spawners.Length;
                // The same spawn steps follow in both branches; only the row choice differs.
                GameObject Enemigo = Instantiate(EnemyList[rndenemy], Spawners[rndSpawner].transform.position, EnemyList[rndenemy].transform.rotation);

                SpriteRenderer[] Layer = Enemigo.GetComponentsInChildren<SpriteRenderer>();
                // Spawner rows are 0-based, but the sorting layer names start at Fila1, so row 2
                // draws on layer Fila3.
                string LayerName = "Fila" + (rndSpawner + 1);

                foreach (SpriteRenderer Sprites in Layer)
                {
                    Sprites.sortingLayerName = LayerName;
                }


                if (Enemigo.GetComponent<Enemy>() != null)
                {
                    Enemigo.GetComponent<Enemy>().PisoActual = rndSpawner;
                }
                UltimaFila = rndSpawner;
                // ListaEnemigos is called at once, and FindObjectsOfType already finds the enemy
                // that was just instantiated, so the new enemy is counted in its row.
                ListaEnemigos();
            }
            else
            {

                GameObject Enemigo = Instantiate(EnemyList[rndenemy], Spawners[rndSpawner].transform.position, EnemyList[rndenemy].transform.rotation);

                SpriteRenderer[] Layer = Enemigo.GetComponentsInChildren<SpriteRenderer>();
                string LayerName = "Fila" + (rndSpawner + 1);

                foreach (SpriteRenderer Sprites in Layer)
                {
                    Sprites.sortingLayerName = LayerName;
                }


                if (Enemigo.GetComponent<Enemy>() != null)
                {
                    Enemigo.GetComponent<Enemy>().PisoActual = rndSpawner;
                }
                UltimaFila = rndSpawner;
                ListaEnemigos();
            }

            // The float overload of Random.Range gives any delay between TiempoSpawn and
            // TiempoSpawnEnd, which Verificar changes at each wave.
            nextCheck = Time.time + Random.Range(TiempoSpawn, TiempoSpawnEnd);
        }
    }

    /// <summary>
    /// Drops one collectible at a random point on the board, with z set to -1, and removes it after
    /// seven seconds if it is not clicked.
    /// </summary>
    void SpawnRecurso()
    {
        if (Time.time > nextCheckR)
        {
            //spawn recurso
            float x = Random.Range(-0.5f, 9.5f);
            float y = Random.Range(-4.5f, 0.5f);
            Vector3 Posicion = new Vector3(x, y, -1);
            GameObject Re = Instantiate(RecObj, Posicion, RecObj.transform.rotation);
            Destroy(Re, 7f);

            // The int overload excludes its maximum, so the next drop comes 7 to 11 whole seconds
            // later.
            nextCheckR = Time.time + Random.Range(7, 12);
        }
    }


    /// <summary>
    /// Places the unit picked in NumUnit on the tile under the mouse. If the hit is not a Piso, the
    /// tile is taken or the resource is short, nothing happens and buying mode stays on. The sound
    /// plays on every attempt.
    /// </summary>
    void BuscarCuadroCrear()
    {
        SonidoPlay(3);
        // The raycast always uses the mouse position, including when the call came from the touch
        // branch of Update.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if (hit.transform != null)
        {
            if (hit.transform.GetComponent<Piso>() != null)
            {
                Piso PisoB = hit.transform.GetComponent<Piso>();
                if (PisoB.UnidadPos == null)
                {
                    if (Recurso >= Unidades[NumUnit].GetComponent<Unidad>().Precio)
                    {
                        // The price is taken off through SumarRecurso with a negative amount,
                        // which also refreshes the resource text.
                        SumarRecurso(-Unidades[NumUnit].GetComponent<Unidad>().Precio);
                        SumarPuntos(10, NumUnit*2);
                        GameObject unidad = Instantiate(Unidades[NumUnit], hit.transform.position, Unidades[NumUnit].transform.rotation);
                        Unidad Und = unidad.GetComponent<Unidad>();
                        // Recording the unit on the tile is what makes the UnidadPos == null check
                        // reject a second unit there.
                        PisoB.UnidadPos = unidad;
                        Und.PisoActual = PisoB.NumPiso;
                        SpriteRenderer[] Layer = unidad.GetComponentsInChildren<SpriteRenderer>();
                        // NumPiso is used as is for both the unit's row and its layer suffix,
                        // whereas Spawn adds 1 to its 0-based row to name the layer.
                        string LayerName = "Fila" + PisoB.NumPiso;

                        foreach (SpriteRenderer Sprites in Layer)
                        {
                            Sprites.sortingLayerName = LayerName;
                        }

                        Cancelarcompra();
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Adds to the resource, or subtracts when cant is negative. It plays sound 2 and updates the
    /// label; no lower bound is enforced.
    /// </summary>
    public void SumarRecurso(int cant)
    {
        SonidoPlay(2);
        Recurso += cant;
        RecursoText.text = "R: " + Recurso;
    }

    /// <summary>
    /// Runs at most every 0.4 seconds. It greys out unit buttons the player cannot afford and
    /// triggers the wave changes and the win.
    /// </summary>
    public void Verificar()
    {
        if (Time.time > nextCheckV)
        {


            // interactable only reflects affordability. A button still cooling down stays
            // clickable, but its handler ignores the click because of its EnfriaBoton flag.
            if (Recurso >= Unidades[0].GetComponent<Unidad>().Precio)
            {
                PanelUnidad[0].interactable = true;
            }
            else
            {
                PanelUnidad[0].interactable = false;
            }

            if (Recurso >= Unidades[1].GetComponent<Unidad>().Precio)
            {
                PanelUnidad[1].interactable = true;
            }
            else
            {
                PanelUnidad[1].interactable = false;
            }

            if (Recurso >= Unidades[2].GetComponent<Unidad>().Precio)
            {
                PanelUnidad[2].interactable = true;
            }
            else
            {
                PanelUnidad[2].interactable = false;
            }

            if (Recurso >= Unidades[3].GetComponent<Unidad>().Precio)
            {
                PanelUnidad[3].interactable = true;
            }
            else
            {
                PanelUnidad[3].interactable = false;
            }

            if (Recurso >= Unidades[4].GetComponent<Unidad>().Precio)
            {
                PanelUnidad[4].interactable = true;
            }
            else
            {
                PanelUnidad[4].interactable = false;
            }

            // Because the check runs every 0.4 seconds and the countdown changes once a second,
            // each threshold matches two or three times. The repeated assignments and CartelVacio
            // calls just set the same state again.
            if (Tiempo == PrimerMomento)
            {
                // Only the first wave clears Preparacion; the second and third waves only change
                // the enemy list and the spawn interval.
                Preparacion = false;
                TiempoSpawn = PrimerMPoder;
                TiempoSpawnEnd = PrimerMPoderMax;
                EnemyList = EnemyOleada1;
                Cartel.text = "PRIMERA OLEADA";
                Invoke("CartelVacio", 3);
            }

            if (Tiempo == SegundoMomento)
            {
                TiempoSpawn = SegundoMPoder;
                TiempoSpawnEnd = SegundoMPoderMax;
                EnemyList = EnemyOleada2;
                Cartel.text = "SEGUNDA OLEADA";
                Invoke("CartelVacio", 3);
            }

            if (Tiempo == TercerMomento)
            {
                EnemyList = EnemyOleada3;
                TiempoSpawn = TercerMPoder;
                TiempoSpawnEnd = TercerMPoderMax;
                Cartel.text = "TERCERA OLEADA";
                Invoke("CartelVacio", 3);
            }
            if (Tiempo == Final)
            {
                Cartel.text = "GANASTE";
                // Stopping the countdown, together with verific below, keeps this branch from
                // running a second time.
                CancelInvoke("SumaTiempo");
                GanasteNivel();
                verific = true;

            }


            nextCheckV = Time.time + 0.4f;
        }
    }



    /// <summary>
    /// Called every second by InvokeRepeating, which uses scaled time, so the countdown stops
    /// during pause.
    /// </summary>
    void SumaTiempo()
    {
        Tiempo -= 1;
        TiempoT.text = "Tiempo: " + Tiempo;
    }

    void CartelVacio()
    {
        Cartel.text = string.Empty;
    }

    /// <summary>
    /// Counts again one second later instead of at once; objects removed with Destroy are still
    /// returned by FindObjectsOfType until the end of the frame.
    /// </summary>
    public void ActualizarListaE()
    {
        Invoke("ListaEnemigos", 1f);

    }

    /// <summary>
    /// Recounts every Enemy in the scene by its PisoActual. Enemies on a row outside 0 to 4 are not
    /// counted at all.
    /// </summary>
    public void ListaEnemigos()
    {
        CantEnemyFilas[0] = 0;
        CantEnemyFilas[1] = 0;
        CantEnemyFilas[2] = 0;
        CantEnemyFilas[3] = 0;
        CantEnemyFilas[4] = 0;
        Enemy[] Totales = FindObjectsOfType<Enemy>();
        for (int i = 0; i < Totales.Length; i++)
        {
            if (Totales[i].PisoActual == 0)
            {
                CantEnemyFilas[0] += 1;
            }
            if (Totales[i].PisoActual == 1)
            {
                CantEnemyFilas[1] += 1;
            }
            if (Totales[i].PisoActual == 2)
            {
                CantEnemyFilas[2] += 1;
            }
            if (Totales[i].PisoActual == 3)
            {
                CantEnemyFilas[3] += 1;
            }
            if (Totales[i].PisoActual == 4)
            {
                CantEnemyFilas[4] += 1;
            }
        }

    }

    /// <summary>
    /// Calls SumaSalud(-10000) on each enemy whose PisoActual equals num; GanasteNivel calls it for
    /// rows 0 to 4.
    /// </summary>
    public void LimpiarFila(int num)
    {
        Enemy[] Totales = FindObjectsOfType<Enemy>();
        for (int i = 0; i < Totales.Length; i++)
        {
            if (Totales[i].PisoActual == num)
            {
                Totales[i].SumaSalud(-10000);
            }
        }

    }


    void SiguienteNivel()
    {
        // The time scale is reset before loading because it carries into the next scene.
        Time.timeScale = 1;
        // Levels load by name: NivelActual 2 opens "Nivel3", while level 4 goes to the "Ganaste"
        // scene instead.
        if (NivelActual != 4)
        {
            SceneManager.LoadScene("Nivel" + (NivelActual + 1));
        }
        else
        {
            SceneManager.LoadScene("Ganaste");
        }
    }

    public void PerderPartida()
    {
        SceneManager.LoadScene("GameOver");
    }

    /// <summary>
    /// For levels 1 to 3 it unlocks the next level's PlayerPrefs key and keeps the score if it
    /// beats the stored best for this level. GetInt returns 0 for a missing key, so any positive
    /// first score becomes the record. Level 4 has nothing to unlock.
    /// </summary>
    void ActualizarPuntos()
    {
        if (NivelActual == 1)
        {

            PlayerPrefs.SetInt("Nivel2", 1);
            int puntuacionGuardada = PlayerPrefs.GetInt("Puntos1");

            if (Puntos > puntuacionGuardada) //Si el puntaje actual es mayor que el récord
            {
                Cartel.text = "NUEVO RECORD: " + Puntos;
                PlayerPrefs.SetInt("Puntos1", Puntos);
            }

        }

        if (NivelActual == 2)
        {
            PlayerPrefs.SetInt("Nivel3", 1);
            int puntuacionGuardada = PlayerPrefs.GetInt("Puntos2");

            if (Puntos > puntuacionGuardada) //Si el puntaje actual es mayor que el récord
            {
                Cartel.text = "NUEVO RECORD: " + Puntos;
                PlayerPrefs.SetInt("Puntos2", Puntos);
            }
        }

        if (NivelActual == 3)
        {
            PlayerPrefs.SetInt("Nivel4", 1);
            int puntuacionGuardada = PlayerPrefs.GetInt("Puntos3");

            if (Puntos > puntuacionGuardada) //Si el puntaje actual es mayor que el récord
            {
                Cartel.text = "NUEVO RECORD: " + Puntos;
                PlayerPrefs.SetInt("Puntos3", Puntos);
            }
        }

        if (NivelActual == 4)
        {
            int puntuacionGuardada = PlayerPrefs.GetInt("Puntos4");

            if (Puntos > puntuacionGuardada) //Si el puntaje actual es mayor que el récord
            {
                Cartel.text = "NUEVO RECORD: " + Puntos;
                PlayerPrefs.SetInt("Puntos4", Puntos);
            }
        }
    }


    /// <summary>
    /// Clips 0 and 1 play on this object's AudioSource, and clips 2 and 3 on au2. Any other number
    /// plays nothing.
    /// </summary>
    public void SonidoPlay(int Num)
    {
        if (Num == 0)
        {
            au.clip = sonidos[Num];
            au.PlayOneShot(au.clip);

        }

        if (Num == 1)
        {
            au.clip = sonidos[Num];
            au.PlayOneShot(au.clip);

        }

        if (Num == 2)
        {
            au2.clip = sonidos[Num];
            au2.PlayOneShot(au2.clip);

        }

        if (Num == 3)
        {
            au2.clip = sonidos[Num];
            au2.PlayOneShot(au2.clip);

        }

    }



    /// <summary>
    /// Sets the player's Fredy Cadencia to 1 and shows its Power object for 20 seconds. Each call
    /// schedules its own EndPower, so calling it at 0 s and again at 15 s ends the effect at 20 s,
    /// and the second EndPower runs again at 35 s.
    /// </summary>
    public void Power()
    {
        PlayerObj.GetComponent<Fredy>().Cadencia = 1;
        PlayerObj.GetComponent<Fredy>().Power.SetActive(true);
        Invoke("EndPower", 20);
    }

    void EndPower()
    {
        // Sets Cadencia to 4, whatever it was before Power.
        PlayerObj.GetComponent<Fredy>().Cadencia = 4;
        PlayerObj.GetComponent<Fredy>().Power.SetActive(false);
    }
}
