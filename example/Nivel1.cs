/*
 * Builds level 1's scene out of plain objects and then plays it from text commands. Construir
 * resets the engine and creates the camera, the background, the game master with its board,
 * spawners, lose points, enemy and unit prefabs and UI, and Fredy with his projectile, wiring each
 * into the fields of the game's behaviours. Nothing has run Start yet: that happens on the first
 * Engine.Frame. Esperar and Comando then advance the clock, with Comando feeding Input just before
 * one frame. Pantalla finds the game master and Fredy again by their tags, so it needs Construir
 * to have run, and prints texts, panels, pressable unit buttons and live objects.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: level 1's scene built in code, as the Unity scene holds it, and the typed
/// commands that play it.
/// </summary>
public static class Nivel1
{
    /// <summary>
    /// The position is set after parenting and the transform stores it relative to the parent, so x
    /// and y are world coordinates: a child given (3, 6) under a parent at (4, 2) sits at (3, 6)
    /// with a local offset of (-1, 4).
    /// </summary>
    static GameObject Obj(string name, float x, float y, GameObject padre = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.SetParent(padre?.transform);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Adds a square collider of side lado centred on the object. Sides used here: 1 for tiles and
    /// lose points, 0.8 for enemies, units and the ally, 0.6 for resources, 0.3 for the projectile.
    /// </summary>
    static GameObject Caja(GameObject go, float lado)
    {
        go.AddComponent<Collider2D>().size = new Vector2(lado, lado);
        return go;
    }

    // A prefab with its sprite and, where it collides, its box.
    static GameObject Prefab(GameObject go, float lado = 0)
    {
        // A prefab and its children stay out of the live scene, so they get no Start, Update or
        // collisions until Instantiate copies them. A lado of 0 leaves it without a collider, as
        // with the particle.
        go.prefab = true;
        go.AddComponent<SpriteRenderer>();
        return lado > 0 ? Caja(go, lado) : go;
    }

    /// <summary>
    /// Every button sits on y 6 with x as its column. Its Image is what the game tints; the tests
    /// compare that colour with ColorEnfria and ColorNormal.
    /// </summary>
    static Button Boton(string name, GameObject padre, float x = 0)
    {
        GameObject go = Obj(name, x, 6, padre);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Text Texto(string name, string text = "")
    {
        Text t = Obj(name, 0, 7).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // Blank placeholders for the missing art and sound.
    static T[] Blancos<T>(string name, int cant) where T : UnityEngine.Object, new() =>
        Enumerable.Range(1, cant).Select(i => new T { name = name + i }).ToArray();

    /// <summary>
    /// Both enemy types get Cadencia 1. The extra child named Sprite carries a second
    /// SpriteRenderer, so an enemy has two renderers. Example: Enemigo(1, 100, 18, 0.8f, particula)
    /// gives Enemy1 with Salud 100 and Damage 18.
    /// </summary>
    static GameObject Enemigo(int tipo, int salud, int damage, float velocidad, GameObject particula)
    {
        GameObject go = Prefab(Obj("Enemy" + tipo, 0, 0), 0.8f);
        go.AddComponent<Animator>();
        Obj("Sprite", 0, 0, go).AddComponent<SpriteRenderer>();
        Enemy e = go.AddComponent<Enemy>();
        e.Tipo = tipo; e.Salud = salud; e.Damage = damage; e.Velocidad = velocidad; e.Cadencia = 1;
        e.destroyPart = particula;
        return go;
    }

    /// <summary>
    /// The tag Unidad is set on the prefab, and Instantiate copies tags.
    /// </summary>
    static GameObject UnidadPrefab(int num, int precio, float enfriamiento, int salud)
    {
        GameObject go = Prefab(Obj("Unidad" + num, 0, 0, tag: "Unidad"), 0.8f);
        Unidad u = go.AddComponent<Unidad>();
        u.Precio = precio; u.Enfriamiento = enfriamiento; u.Salud = salud;
        return go;
    }

    /// <summary>Empties the scene and builds level 1 in it; nothing has started yet.</summary>
    public static GameMaster Construir()
    {
        // Reset runs first because the scene, the clock, pending calls, input and the requested
        // scene are all static. Without it a second build, as in each test, would pile onto the
        // previous level.
        Engine.Reset();
        // Camera.main finds the camera through this tag.
        Obj("Camara", 0, 0, tag: "MainCamera").AddComponent<Camera>();
        GameObject fondo = Obj("Fondo", 4.5f, -2);
        fondo.AddComponent<SpriteRenderer>();
        fondo.AddComponent<Fondo>().sp = Blancos<Sprite>("Fondo", 3);

        // Tagged GM so Pantalla can find the game master again.
        GameObject gmObj = Obj("GM", 0, 0, tag: "GM");
        gmObj.AddComponent<AudioSource>();
        GameMaster gm = gmObj.AddComponent<GameMaster>();
        gm.au2 = Obj("au2", 0, 0, gmObj).AddComponent<AudioSource>();
        gm.sonidos = Blancos<AudioClip>("Sonido", 4);
        // The level starts with 150 R and a clock of 60. The tests see the first wave when Tiempo
        // is 55, the value given to PrimerMomento.
        gm.NivelActual = 1; gm.Recurso = 150; gm.Tiempo = 60; gm.Final = 0; gm.Preparacion = true;
        gm.PrimerMomento = 55; gm.PrimerMPoder = 6; gm.PrimerMPoderMax = 9;
        gm.SegundoMomento = 40; gm.SegundoMPoder = 5; gm.SegundoMPoderMax = 8;
        gm.TercerMomento = 20; gm.TercerMPoder = 4; gm.TercerMPoderMax = 7;
        // One counter for each of the five rows, all starting at 0.
        gm.CantEnemyFilas = new int[5];
        gm.ColorNormal = Color.white;
        gm.ColorEnfria = new Color(0.5f, 0.5f, 0.5f);

        // Board: 5 rows of 10 tiles; NumPiso runs from 1 on y 0 to 5 on y -4.
        gm.MapaObj = Obj("MapaObj", 0, 0);
        // Row f covers y = -f and column x covers x = 0 to 9. Example: filas[2][3] is the tile at
        // (3, -2), with NumPiso 3.
        GameObject[][] filas = Enumerable.Range(0, 5).Select(f => Enumerable.Range(0, 10).Select(x =>
        {
            GameObject piso = Caja(Obj("Piso", x, -f, gm.MapaObj), 1);
            piso.AddComponent<Piso>().NumPiso = f + 1;
            return piso;
        }).ToArray()).ToArray();
        gm.Fila1 = filas[0]; gm.Fila2 = filas[1]; gm.Fila3 = filas[2]; gm.Fila4 = filas[3]; gm.Fila5 = filas[4];
        // The board stays hidden, and so out of the live scene, until the game shows it; the tests
        // see it after about 6 s.
        gm.MapaObj.SetActive(false);
        // One spawner per row at x 10, just right of the last column.
        gm.Spawners = Enumerable.Range(0, 5).Select(f => Obj("Spawner", 10, -f)).ToArray();
        // One box per row at x -1, just left of the first column, tagged Finish.
        gm.PuntoPerder = Enumerable.Range(0, 5).Select(f => Caja(Obj("PuntoPerder", -1, -f, tag: "Finish"), 1)).ToArray();

        // A single particle prefab, with no collider, is shared by both enemy types and the
        // projectile.
        GameObject particula = Prefab(Obj("Particula", 0, 0));
        GameObject a = Enemigo(1, 100, 18, 0.8f, particula), b = Enemigo(2, 150, 25, 0.6f, particula);
        GameObject aliado = Prefab(Obj("Aliado", 0, 0), 0.8f);
        aliado.AddComponent<Aliado>();
        gm.EnemyOleada1 = new[] { a };
        // From the second wave on, the ally prefab is mixed in with the enemies.
        gm.EnemyOleada2 = new[] { a, b, aliado };
        gm.EnemyOleada3 = new[] { a, b, aliado };
        // Prices rise from 50 to 150 R, with cooldowns from 5 to 15 s and Salud from 150 to 400.
        gm.Unidades = new[] { UnidadPrefab(0, 50, 5, 150), UnidadPrefab(1, 75, 8, 200), UnidadPrefab(2, 100, 10, 250),
            UnidadPrefab(3, 125, 12, 300), UnidadPrefab(4, 150, 15, 400) };
        gm.RecObj = Prefab(Obj("Recurso", 0, 0, tag: "Recurso"), 0.6f);

        // Fredy starts at x -2 on the top row (y 0), left of the lose points.
        GameObject fredyObj = Obj("Fredy", -2, 0, tag: "Player");
        fredyObj.AddComponent<SpriteRenderer>();
        fredyObj.AddComponent<Animator>();
        fredyObj.AddComponent<AudioSource>();
        Fredy fredy = fredyObj.AddComponent<Fredy>();
        fredy.Gritos = Blancos<AudioClip>("Grito", 3);
        fredy.au2 = Obj("au2", -2, 0, fredyObj).AddComponent<AudioSource>();
        // Fredy fires every 4 s; the tests see this drop to 1 while the power lasts.
        fredy.Cadencia = 4;
        fredy.PuntoDisparo = Obj("PuntoDisparo", -1.5f, 0, fredyObj).transform;
        fredy.Power = Obj("Power", -2, 0, fredyObj);
        fredy.Power.SetActive(false);
        // The Rigidbody2D lets the frame loop move the projectile by its velocity. A Damage of 50
        // takes an Enemy1 from 100 to 50.
        GameObject proyectil = Prefab(Obj("Proyectil", 0, 0, tag: "Shoot"), 0.3f);
        proyectil.AddComponent<Rigidbody2D>();
        Proyectil p = proyectil.AddComponent<Proyectil>();
        p.Damage = 50;
        p.destroyPart = particula;
        fredy.Proyectil = proyectil;
        // The arrow buttons have no parent, so they stay pressable while Paneles is hidden.
        fredy.FlechaArriba = Boton("FlechaArriba", null, -3);
        fredy.FlechaAbajo = Boton("FlechaAbajo", null, -2);

        // UI
        gm.Paneles = Obj("Paneles", 0, 6);
        // Unit buttons sit at x 0 to 4, and their names PanelUnidad0 to PanelUnidad4 are what
        // "press" looks for.
        gm.PanelUnidad = Enumerable.Range(0, 5).Select(i => Boton("PanelUnidad" + i, gm.Paneles, i)).ToArray();
        gm.PauseBtn = Boton("PauseBtn", gm.Paneles, 9);
        gm.Paneles.SetActive(false);
        gm.PuntosTxt = Texto("PuntosTxt");
        gm.TiempoT = Texto("TiempoT", "Tiempo: 60");
        gm.RecursoText = Texto("RecursoText");
        gm.Cartel = Texto("Cartel");
        gm.PauseObj = Obj("PauseObj", 4, 2);
        gm.ContinuarBtn = Boton("ContinuarBtn", gm.PauseObj, 3);
        gm.SalirBtn = Boton("SalirBtn", gm.PauseObj, 5);
        gm.SiguienteLvlObj = Obj("SiguienteLvlObj", 4, 2);
        gm.SiguienteNivelBtn = Boton("SiguienteNivelBtn", gm.SiguienteLvlObj, 4);
        gm.SiguienteLvlObj.SetActive(false);
        // No parent, so showing it does not depend on Paneles.
        gm.CancelarCompra = Boton("CancelarCompra", null, 7);
        gm.CancelarCompra.gameObject.SetActive(false);
        gm.ObjetoColocar = Obj("ObjetoColocar", 0, 6);
        gm.ObjetoColocar.SetActive(false);
        return gm;
    }

    /// <summary>Runs frames for the given seconds, or until the game asks for a scene.</summary>
    public static void Esperar(float segundos)
    {
        // The frame count is rounded because float division can fall just short: 0.6 / 0.02 can
        // give 29.99…, which truncation would turn into 29 frames. Example: 5.9 s runs 295 frames.
        // The loop stops early once LoadScene has recorded a scene.
        for (int i = 0; i < Math.Round(segundos / Engine.Step) && SceneManager.requestedScene == null; i++)
            Engine.Frame();
    }

    /// <summary>
    /// One typed command: wait S, key K, click X Y, touch X Y (world points) or press NAME; false
    /// when it is not one of them.
    /// </summary>
    public static bool Comando(string linea)
    {
        // Repeated spaces give no empty parts. An empty line gives no parts at all, so
        // FirstOrDefault is null and the switch returns false.
        string[] p = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parses with the invariant culture, so "3.5" reads the same in any locale. A missing
        // argument throws IndexOutOfRangeException and a bad number FormatException; the console
        // host catches both.
        float N(int i) => float.Parse(p[i], CultureInfo.InvariantCulture);
        switch (p.FirstOrDefault())
        {
            case "wait":
                // wait runs its own frames and returns without the extra frame the other commands
                // get.
                Esperar(N(1));
                return true;
            case "key":
                // An unknown key name throws ArgumentException from Enum.Parse.
                Input.PressKey(Enum.Parse<KeyCode>(p[1]));
                break;
            case "click":
                Input.Click(new Vector3(N(1), N(2), 0));
                break;
            case "touch":
                Input.TouchAt(new Vector2(N(1), N(2)));
                break;
            case "press":
                // As Unity's event system: only a button active in the hierarchy and interactable.
                Button boton = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == p[1]);
                // An unknown, hidden or non-interactable name does nothing, yet the command still
                // counts and runs its frame.
                if (boton != null && boton.interactable) boton.onClick.Invoke();
                break;
            default:
                return false;
        }
        // Input is cleared at the end of every frame, so the key, click or touch queued above is
        // seen only during this one frame.
        Engine.Frame();
        return true;
    }

    /// <summary>The screen: texts, active panels, buttons that can be pressed, and live objects.</summary>
    public static string Pantalla()
    {
        GameMaster gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameMaster>();
        Fredy fredy = GameObject.FindGameObjectWithTag("Player").GetComponent<Fredy>();
        StringBuilder s = new StringBuilder();
        // The four texts appear in a fixed order, separated by " | ".
        s.AppendLine(string.Join(" | ", gm.PuntosTxt.text, gm.TiempoT.text, gm.RecursoText.text, gm.Cartel.text));
        GameObject[] paneles = { gm.MapaObj, gm.Paneles, gm.PauseObj, gm.SiguienteLvlObj, gm.CancelarCompra.gameObject, fredy.Power };
        // Panels are listed by their own active flag, so a child panel whose parent is hidden can
        // still appear here.
        s.AppendLine("activos: " + string.Join(" ", paneles.Where(o => o.activeSelf).Select(o => o.name)));
        // Lists the unit buttons that are interactable, whether or not Paneles is shown.
        s.AppendLine("botones: " + string.Join(" ", gm.PanelUnidad.Where(b => b.interactable).Select(b => b.gameObject.name)));
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            // Only the first behaviour on an object decides its type.
            MonoBehaviour m = go.GetComponent<MonoBehaviour>();
            // Objects with none of these behaviours appear only when tagged Recurso; all others,
            // such as tiles, are skipped.
            string tipo = m is Fondo || m is Fredy || m is Enemy || m is Aliado || m is Unidad ? m.GetType().Name
                : go.tag == "Recurso" ? "Recurso" : null;
            if (tipo == null) continue;
            Vector3 pos = go.transform.position;
            // Enemies and units show their Salud and the background its sprite's name. Example
            // line: "Enemy 10.00 -2.00 100".
            string extra = m is Enemy e ? " " + e.Salud : m is Unidad u ? " " + u.Salud
                : m is Fondo ? " " + go.GetComponent<SpriteRenderer>().sprite?.name : "";
            s.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00} {2:0.00}{3}", tipo, pos.x, pos.y, extra));
        }
        // A blank line closes each screen.
        return s.AppendLine().ToString();
    }
}
