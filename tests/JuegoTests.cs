/*
 * Plays level 1 frame by frame through Nivel1.Comando and Engine.Frame and checks timings, waves,
 * resources, the unit shop, Fredy's moves and shots, combat, loss, the ally, pause and winning.
 * xUnit makes a new instance of the class for each test, so each test builds a fresh level through
 * the field initializer. Tests run one at a time because they share the engine's static scene and
 * clock. Cmd checks that a command is recognised, and Hasta steps frames until a condition holds
 * or fails after a time limit. Several tests set game master fields directly, such as Tiempo or
 * the wave arrays, to skip ahead.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's scene, clock and input are static, as Unity's are: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JuegoTests
{
    /// <summary>
    /// Built without a frame, so no Start has run until the first command's frame.
    /// </summary>
    readonly GameMaster gm = Nivel1.Construir();
    Fredy fredy => GameObject.FindGameObjectWithTag("Player").GetComponent<Fredy>();

    static void Cmd(string linea) => Assert.True(Nivel1.Comando(linea));
    /// <summary>
    /// Formats the numbers invariantly to match Comando's invariant parsing; "3,5" would not parse.
    /// </summary>
    static void Clic(Vector3 p, string como = "click") => Cmd(FormattableString.Invariant($"{como} {p.x} {p.y}"));

    // Frames until the condition holds, at most the given seconds.
    static void Hasta(Func<bool> condicion, float segundos = 20)
    {
        // The condition is checked before each frame, so a condition already true costs no frame.
        // With the default 20 s the test fails once i reaches 1000 frames.
        for (int i = 0; !condicion(); i++)
        {
            Assert.True(i < segundos / Engine.Step, "not within " + segundos + " s");
            Engine.Frame();
        }
    }

    /// <summary>
    /// Only live enemies: the prefabs sit out of the scene and are not counted.
    /// </summary>
    static Enemy[] Enemigos() => UnityEngine.Object.FindObjectsOfType<Enemy>();

    // Waits for the first wave's first enemy and moves Fredy to its floor, as a player would.
    Enemy PrimerEnemigo()
    {
        Hasta(() => Enemigos().Length > 0, 12);
        Enemy e = Enemigos()[0];
        // Fredy starts on floor 0 and each "key S" moves him one floor down. An enemy with
        // PisoActual 3 therefore takes three presses.
        for (int i = 0; i < e.PisoActual; i++) Cmd("key S");
        return e;
    }

    [Fact]
    public void Intro_ShowsBoardAndPanelsAfterSixSeconds_ThenCountsDown()
    {
        // 295 frames of intro; the board is still hidden.
        Cmd("wait 5.9");
        Assert.False(gm.MapaObj.activeSelf);
        // By 6.5 s the board and panels are shown, the banner reads PREPARACION, and the clock has
        // ticked once to 59.
        Cmd("wait 0.6");
        Assert.Contains("| PREPARACION\nactivos: MapaObj Paneles\n", Nivel1.Pantalla());
        Assert.Equal("Tiempo: 59", gm.TiempoT.text);
        Cmd("wait 2");
        Assert.Equal("Tiempo: 57", gm.TiempoT.text);
        Cmd("wait 1");
        Assert.Equal("", gm.Cartel.text);
    }

    [Fact]
    public void Waves_ComeAtTheirTimes_OnRandomRowsAtTheirSpawners()
    {
        // The first wave arrives when the clock reaches 55, about 11 s in.
        Hasta(() => gm.Cartel.text == "PRIMERA OLEADA", 11);
        Assert.Equal(55, gm.Tiempo);
        Hasta(() => Enemigos().Length > 0, 1);
        Enemy e = Enemigos().Single();
        // An enemy's PisoActual counts rows from 0, indexing Spawners, sorting layers Fila1 to
        // Fila5, and CantEnemyFilas.
        Assert.Equal(gm.Spawners[e.PisoActual].transform.position, e.transform.position);
        Assert.All(e.GetComponentsInChildren<SpriteRenderer>(), s => Assert.Equal("Fila" + (e.PisoActual + 1), s.sortingLayerName));
        Assert.Equal(Enumerable.Range(0, 5).Select(f => f == e.PisoActual ? 1 : 0), gm.CantEnemyFilas);

        // Setting Tiempo one above a wave's moment jumps ahead; the next one-second tick starts
        // that wave, hence the limit of 1.5 s.
        gm.Tiempo = gm.SegundoMomento + 1;
        Hasta(() => gm.Cartel.text == "SEGUNDA OLEADA", 1.5f);
        // Same checks that EnemyList is the wave's own array, not a copy.
        Assert.Same(gm.EnemyOleada2, gm.EnemyList);
        gm.Tiempo = gm.TercerMomento + 1;
        Hasta(() => gm.Cartel.text == "TERCERA OLEADA", 1.5f);
        Assert.Same(gm.EnemyOleada3, gm.EnemyList);
    }

    [Fact]
    public void Resources_AppearFrom20s_VanishAfter7s_ClickAndTouchCollect()
    {
        gm.PrimerMomento = -1; // no wave, so the level lasts
        Cmd("wait 19.9");
        Assert.Null(GameObject.FindGameObjectWithTag("Recurso"));
        Cmd("wait 0.2");
        GameObject primero = GameObject.FindGameObjectWithTag("Recurso");
        Vector3 pos = primero.transform.position;
        // The ranges span the board: tile centres from x 0 to 9 and y 0 to -4, each with half a
        // tile on either side.
        Assert.InRange(pos.x, -0.5f, 9.5f);
        Assert.InRange(pos.y, -4.5f, 0.5f);
        Cmd("wait 7");
        // Uses == rather than Assert.Null: the reference still exists, and only the engine's
        // equality counts a destroyed object as null.
        Assert.True(primero == null);

        Hasta(() => GameObject.FindGameObjectWithTag("Recurso") != null, 5);
        Clic(GameObject.FindGameObjectWithTag("Recurso").transform.position);
        Assert.Null(GameObject.FindGameObjectWithTag("Recurso"));
        // Collecting adds 50 R, taking 150 to 200.
        Assert.Equal((200, 32, "R: 200"), (gm.Recurso, gm.Puntos, gm.RecursoText.text));

        Hasta(() => GameObject.FindGameObjectWithTag("Recurso") != null, 12);
        Clic(GameObject.FindGameObjectWithTag("Recurso").transform.position, "touch");
        Assert.Null(GameObject.FindGameObjectWithTag("Recurso"));
        // A touch collects like a click, adding another 50 R.
        Assert.Equal((250, 32), (gm.Recurso, gm.Puntos));
    }

    [Fact]
    public void UnitShop_PressThenClickOnFreeTile_PlacesUnit()
    {
        Cmd("wait 6.5");
        Cmd("press PanelUnidad0");
        Assert.True(gm.CancelarCompra.gameObject.activeSelf);
        Assert.Equal(gm.ColorEnfria, gm.PanelUnidad[0].GetComponent<Image>().color);
        // (3, -1) is Fila2[3], the tile with NumPiso 2.
        Cmd("click 3 -1");
        Unidad unidad = UnityEngine.Object.FindObjectsOfType<Unidad>().Single();
        Assert.Equal((3f, -1f), (unidad.transform.position.x, unidad.transform.position.y));
        // The unit cost 50 of 150 R. A unit's PisoActual counts rows from 1, unlike an enemy's.
        Assert.Equal((100, 10, 2), (gm.Recurso, gm.Puntos, unidad.PisoActual));
        Assert.Equal("Fila2", unidad.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Same(unidad.gameObject, gm.Fila2[3].GetComponent<Piso>().UnidadPos);
        Assert.False(gm.CancelarCompra.gameObject.activeSelf);
        Cmd("wait 0.5");
        // With 100 R, the units priced 50, 75 and 100 can be bought, but not those at 125 and 150.
        // Unit 0 stays interactable during its cooldown.
        Assert.Equal(new[] { true, true, true, false, false }, gm.PanelUnidad.Select(b => b.interactable));
        Cmd("wait 5");
        // After unit 0's 5 s cooldown its button goes back to its normal colour.
        Assert.Equal(gm.ColorNormal, gm.PanelUnidad[0].GetComponent<Image>().color);
    }

    [Fact]
    public void UnitShop_TakenTileOrTooLittleR_LeavesPurchaseOpen_CooldownIgnoresPress_CancelCloses()
    {
        Cmd("wait 6.5");
        Cmd("press PanelUnidad0");
        Cmd("click 3 -1");
        Cmd("press PanelUnidad1");
        // The tile is taken, so nothing is bought and R stays at 100.
        Cmd("click 3 -1");
        Assert.Equal(100, gm.Recurso);
        Assert.True(gm.CancelarCompra.gameObject.activeSelf);
        // 70 R is less than unit 1's price of 75, so the next click buys nothing.
        gm.Recurso = 70;
        Cmd("click 4 -1");
        Assert.Equal(70, gm.Recurso);
        Assert.True(gm.CancelarCompra.gameObject.activeSelf);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Unidad>());
        Cmd("press CancelarCompra");
        Assert.False(gm.CancelarCompra.gameObject.activeSelf);
        Assert.False(gm.ObjetoColocar.activeSelf);

        gm.Recurso = 150;
        // Unit 0 is still inside its 5 s cooldown, so the press does not open a purchase and the
        // next click places nothing.
        Cmd("press PanelUnidad0");
        Assert.False(gm.CancelarCompra.gameObject.activeSelf);
        Cmd("click 5 -2");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Unidad>());
    }

    [Fact]
    public void Fredy_ChangesFloor_WithKeysAndArrowButtons()
    {
        Cmd("key S");
        Cmd("key DownArrow");
        Cmd("press FlechaAbajo");
        // Each of the three inputs moves one floor down: y -3, floor 3, sorting layer Fila4.
        Assert.Equal((-3f, 3), (fredy.transform.position.y, fredy.PisoActual));
        Assert.Equal("Fila4", fredy.GetComponent<SpriteRenderer>().sortingLayerName);
        Cmd("key W");
        Cmd("key UpArrow");
        Cmd("press FlechaArriba");
        Assert.Equal((0f, 0), (fredy.transform.position.y, fredy.PisoActual));
    }

    [Fact]
    public void Fredy_StaysWithinFloors0To4()
    {
        Cmd("key W");
        // W on the top floor changes nothing, and six presses of S stop at floor 4.
        Assert.Equal(0f, fredy.transform.position.y);
        for (int i = 0; i < 6; i++) Cmd("key S");
        Assert.Equal((-4f, 4), (fredy.transform.position.y, fredy.PisoActual));
    }

    [Fact]
    public void Fredy_FiresEveryCadencia_OnlyWhileHisFloorHasEnemies()
    {
        Cmd("wait 9");
        // No enemy exists at 9 s, so Fredy has not fired.
        Assert.Null(GameObject.FindGameObjectWithTag("Shoot"));
        PrimerEnemigo();
        Hasta(() => GameObject.FindGameObjectWithTag("Shoot") != null, 4.1f);
        float disparo = Time.time;
        Transform pedo = GameObject.FindGameObjectWithTag("Shoot").transform;
        Assert.Equal(fredy.transform.position.y, pedo.position.y);
        // The projectile starts at PuntoDisparo's x of -1.5 on Fredy's row.
        Assert.InRange(pedo.position.x, fredy.PuntoDisparo.position.x, -1.4f);
        Cmd("wait 0.5");
        // Half a second later it has crossed x 0, so it flies right.
        Assert.True(pedo.position.x > 0);
        Hasta(() => UnityEngine.Object.FindObjectsOfType<Proyectil>().Any(p => !ReferenceEquals(p.transform, pedo)), 4.1f);
        // Two shots are about Cadencia (4 s) apart.
        Assert.InRange(Time.time - disparo, 3.9f, 4.1f);
    }

    [Fact]
    public void Combat_ProjectileHurtsEnemy_KillScoresAndClearsRowCount()
    {
        Enemy e = PrimerEnemigo();
        int fila = e.PisoActual;
        Hasta(() => e.Salud < 100, 8);
        // One projectile takes an Enemy1 from 100 to 50; the enemy flashes red and returns to
        // white within 0.6 s.
        Assert.Equal(50, e.Salud);
        Assert.Equal(Color.red, e.GetComponentsInChildren<SpriteRenderer>()[0].color);
        // Puntos reads 5 after one hit and 24 after the kill.
        Assert.Equal(5, gm.Puntos);
        // The projectile is gone once it has hit.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Proyectil>());
        Cmd("wait 0.6");
        Assert.Equal(Color.white, e.GetComponentsInChildren<SpriteRenderer>()[0].color);
        Hasta(() => e == null, 8);
        Assert.Equal(24, gm.Puntos);
        Cmd("wait 1");
        // A second later, the row counter matches the enemies still live in that row.
        Assert.Equal(Enemigos().Count(x => x.PisoActual == fila), gm.CantEnemyFilas[fila]);
    }

    [Fact]
    public void Enemy_StopsAtUnit_HitsItUntilGone_ThenWalksOn()
    {
        Cmd("wait 6.5");
        Hasta(() => Enemigos().Length > 0, 6);
        Enemy e = Enemigos()[0];
        if (e.PisoActual == 0) Cmd("key S"); // Fredy would shoot it first
        Cmd("press PanelUnidad0");
        // Places a unit in column 5 of the enemy's row, whose tiles lie on y = -PisoActual.
        Cmd("click 5 " + -e.PisoActual);
        Piso piso = new[] { gm.Fila1, gm.Fila2, gm.Fila3, gm.Fila4, gm.Fila5 }[e.PisoActual][5].GetComponent<Piso>();
        Unidad unidad = piso.UnidadPos.GetComponent<Unidad>();
        Hasta(() => unidad.Salud < 150, 8);
        float x = e.transform.position.x;
        Cmd("wait 2.5");
        Assert.Equal(x, e.transform.position.x);
        // The enemy stands still while it hits. Two more blows of Damage 18 in 2.5 s, at Cadencia
        // 1, follow the first: 150 - 54 = 96.
        Assert.Equal(150 - 3 * 18, unidad.Salud);
        // The tile's UnidadPos reads null once the unit is destroyed, through the engine's
        // equality.
        Hasta(() => piso.UnidadPos == null, 8);
        Assert.True(unidad == null);
        Cmd("wait 1.5");
        // The tile is free again, so the enemy walks on left.
        Assert.True(e.transform.position.x < x);
    }

    [Fact]
    public void Loss_EnemyAtLeftEnd_LoadsGameOver()
    {
        Hasta(() => Enemigos().Length > 0, 12);
        if (Enemigos()[0].PisoActual == 0) Cmd("key S"); // Fredy would shoot it
        Cmd("wait 12");
        Assert.Null(SceneManager.requestedScene);
        Cmd("wait 2");
        // An enemy that reaches the left end loads the GameOver scene.
        Assert.Equal("GameOver", SceneManager.requestedScene);
    }

    [Fact]
    public void Ally_FlashesWalkingLeft_AtTheEndGivesFredyPowerFor20s()
    {
        // Wave 1 now sends only the ally prefab.
        gm.EnemyOleada1 = new[] { gm.EnemyOleada2[2] };
        Hasta(() => UnityEngine.Object.FindObjectsOfType<Aliado>().Length > 0, 12);
        Aliado aliado = UnityEngine.Object.FindObjectsOfType<Aliado>()[0];
        float x = aliado.transform.position.x;
        Cmd("wait 0.5");
        // The ally flashes magenta and is white again a second later while walking left.
        Assert.Equal(Color.magenta, aliado.GetComponent<SpriteRenderer>().color);
        Cmd("wait 1");
        Assert.Equal(Color.white, aliado.GetComponent<SpriteRenderer>().color);
        Assert.True(aliado.transform.position.x < x);

        Hasta(() => fredy.Power.activeSelf, 13);
        Assert.True(aliado == null);
        // The power drops Fredy's Cadencia from 4 to 1 for 20 s, then restores it.
        Assert.Equal(1f, fredy.Cadencia);
        float inicio = Time.time;
        Hasta(() => !fredy.Power.activeSelf, 21);
        Assert.InRange(Time.time - inicio, 19.9f, 20.1f);
        Assert.Equal(4f, fredy.Cadencia);
    }

    [Fact]
    public void Pause_FreezesTime_ContinuarResumes_SalirLoadsMenu()
    {
        Cmd("wait 7.5");
        Cmd("press PauseBtn");
        Assert.True(gm.PauseObj.activeSelf);
        Cmd("wait 3");
        // Pause freezes the clock at 58; after Continuar, 2 s take it to 56.
        Assert.Equal(58, gm.Tiempo);
        Cmd("press ContinuarBtn");
        Assert.False(gm.PauseObj.activeSelf);
        Cmd("wait 2");
        Assert.Equal(56, gm.Tiempo);
        Cmd("press PauseBtn");
        Cmd("press SalirBtn");
        Assert.Equal("Menu", SceneManager.requestedScene);
        // Salir loads Menu and sets timeScale back to 1, so the next scene is not frozen.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Win_AtFinal_ClearsRows_SavesRecord_UnlocksNivel2()
    {
        // Prefs live in memory and persist across tests, so they are cleared first.
        PlayerPrefs.DeleteAll();
        Hasta(() => Enemigos().Length > 0, 12);
        // Jumps to the end of the level.
        gm.Tiempo = gm.Final + 1;
        Hasta(() => gm.Cartel.text == "GANASTE", 2);
        Cmd("wait 0.3");
        Assert.Empty(Enemigos());
        Hasta(() => gm.SiguienteLvlObj.activeSelf, 3.5f);
        Assert.Equal("NUEVO RECORD: 14", gm.Cartel.text);
        // The record is saved under Puntos1, and Nivel2 is unlocked with the value 1.
        Assert.Equal((14, 1), (PlayerPrefs.GetInt("Puntos1"), PlayerPrefs.GetInt("Nivel2")));
        Cmd("wait 10");
        // No enemies come after the win.
        Assert.Empty(Enemigos());
        Cmd("press SiguienteNivelBtn");
        Assert.Equal("Nivel2", SceneManager.requestedScene);
    }

    [Fact]
    public void Win_LowerScoreKeepsRecord_AfterLevel4NextIsGanaste()
    {
        PlayerPrefs.SetInt("Puntos4", 1000);
        gm.NivelActual = 4;
        gm.Tiempo = gm.Final + 1;
        Hasta(() => gm.SiguienteLvlObj.activeSelf, 10);
        // A stored record of 1000 is higher than this score, so it stays and no new record is
        // announced.
        Assert.Equal(1000, PlayerPrefs.GetInt("Puntos4"));
        Assert.DoesNotContain("NUEVO RECORD", gm.Cartel.text);
        Cmd("press PauseBtn");
        Cmd("press SiguienteNivelBtn");
        // After level 4 the next scene is Ganaste. The press works while paused and resets
        // timeScale to 1.
        Assert.Equal(("Ganaste", 1f), (SceneManager.requestedScene, Time.timeScale));
    }

    [Fact]
    public void Background_ShowsOneOfItsSprites()
    {
        Engine.Frame();
        Fondo fondo = UnityEngine.Object.FindObjectsOfType<Fondo>().Single();
        // Start shows one of the three blank background sprites.
        Assert.Contains(fondo.GetComponent<SpriteRenderer>().sprite, fondo.sp);
    }
}
